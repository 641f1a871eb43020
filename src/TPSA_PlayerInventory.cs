using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TPSA_PlayerInventory : MonoBehaviour
{

	public List<TPSA_InventoryItem> Items = new List<TPSA_InventoryItem>();
	public List<TPSA_InventoryItem> Weapons = new List<TPSA_InventoryItem>();
	public bool Visible = false;
	public int ItemsPerLine = 5;
	public int NumberOfLines = 3;
	public Texture LockedTexture;
	public Texture SlotTexture;
	public Texture SlotTMoveTexture;

	public GameObject ItemsList;
	public GameObject WeaponsList;
	public GameObject SlotPrefab;

	public GameObject SelectedSlotPrefab;
	/// <summary>
	/// Set in Start from SelectedSlotPrefab, so SetSelectedTransformParent must not be called
	/// before Start runs.
	/// </summary>
	Transform selectedTransform;

 public GameObject LeftUpPanel;
    public GameObject LeftDownPanel;
    public GameObject RightUpPanel;

	public TPSA_PlayerController PController;

	public Text ItemDescriptionName;
	public Text ItemDescription;
	public RawImage ItemDescriptionImage;

	/// <summary>
	/// Layout cursor shared by GenerateItems and GenerateWeapons; each resets it to (9, -10) before
	/// laying out, and copies it into each slot's x and y.
	/// </summary>
	private int x = 9;
	private int y = -10;

	public AudioClip SelectAudio;

	public TPSA_InventoryItem movingItem;
	public bool IsMovingItem = false;

	void Start()
	{
		movingItem = null;
		// Both grids are built here, so PController and its weapon controller's Weapons array must
		// be ready when Start runs, since GenerateWeapons reads its Length.
		GenerateItems();
		GenerateWeapons();
		selectedTransform = SelectedSlotPrefab.transform;
	}

    void ActivatePanels(bool yes)
    {
        LeftUpPanel.SetActive(yes);
        LeftDownPanel.SetActive(yes);
        RightUpPanel.SetActive(yes);
    }

    void Update()
	{
		 if (Input.GetKeyDown(KeyCode.I))
        {
            if (Visible)
            {
                Visible = false;
            }
            else
            {
                Visible = true;
            }
        }
        if (!Visible)
        {
			
            // LeftUpPanel stands in for all three panels, which ActivatePanels switches together.
            // Control is handed back on every frame while the screen is closed, not only on the
            // frame it closes.
            if (LeftUpPanel.activeSelf)
            {
                ActivatePanels(false);
            }
            PController.CanControll = true;
			PController.PCamera.CanControll = true;
            return;
        }
        if (!LeftUpPanel.activeSelf)
        {
            ActivatePanels(true);
        }
        // While open, control is withheld and both lists are redrawn every frame.
        PController.CanControll = false;
		PController.PCamera.CanControll = false;

		UpdateItemslist();
        UpdateWeapons();
    }

    void UpdateItemslist()
    {
        foreach (var i in Items)
        {
			// The slot object's active state follows Active, and SetActive is called only when the
			// two differ.
			if(!i.Active)
			{
				if(i.SlotItem.activeSelf)
				{
					i.SlotItem.SetActive(false);	
				}
			}
			else
			{
				if(!i.SlotItem.activeSelf)
				{
					i.SlotItem.SetActive(true);
				}		
			}

            // Background priority is Locked, then isMoving, then the normal slot texture.
            if (i.Locked)
            {
                i.SlotImage.texture = LockedTexture;

            }else if (i.isMoving)
            {
                i.SlotImage.texture = SlotTMoveTexture;
            }else
            {
                i.SlotImage.texture = SlotTexture;
            }

            // An Id of 0 or less counts as no item; a slot with an id and image but marked Empty
            // keeps its image hidden and its count text cleared.
            if (i.Id > 0 && i.InventoryImage != null && i.InventoryImageObj != null)
            {
                i.InventoryImageObj.enabled = true;
                i.InventoryImageObj.texture = i.InventoryImage;
                if (i.Empty)
                {
                    i.InventoryImageObj.enabled = false;
                    i.ItemQtd.text = string.Empty;
                }
            }else if (i.InventoryImageObj != null)
            {
                i.InventoryImageObj.enabled = false;
            }
        }
    }

    void UpdateWeapons()
    {
        // Same refresh as UpdateItemslist, applied to the weapon slots.
        foreach (var i in Weapons)
        {
			if(!i.Active)
			{
				if(i.SlotItem.activeSelf)
				{
					i.SlotItem.SetActive(false);	
				}
			}
			else
			{
				if(!i.SlotItem.activeSelf)
				{
					i.SlotItem.SetActive(true);
				}		
			}

            if (i.Locked)
            {
                i.SlotImage.texture = LockedTexture;
            }else if (i.isMoving)
            {
                i.SlotImage.texture = SlotTMoveTexture;
            }else
            {
                i.SlotImage.texture = SlotTexture;
            }

            if (i.Id > 0 && i.InventoryImage != null && i.InventoryImageObj != null)
            {
                i.InventoryImageObj.enabled = true;
                i.InventoryImageObj.texture = i.InventoryImage;
                if (i.Empty)
                {
                    i.InventoryImageObj.enabled = false;
                    i.ItemQtd.text = string.Empty;
                }
            }else if (i.InventoryImageObj != null)
            {
                i.InventoryImageObj.enabled = false;
            }
        }
    }

	 public void SetSelectedTransformParent(Transform prnt)
    {
        selectedTransform.SetParent(prnt);

        

    }

    /// <summary>
    /// First half of a move; the recorded slot stays pending until MoveItem consumes it.
    /// </summary>
    public void SetMovingItem(TPSA_InventoryItem mitem)
    {
		
        IsMovingItem = true;
        movingItem = mitem;
		
    }

    public void MoveItem(TPSA_InventoryItem target)
    {
        if (!IsMovingItem || movingItem == null)
        {
            return;
        }

        // The target's contents are saved before being overwritten so the two slots can swap; if
        // target is the moving slot itself, the swap leaves it unchanged.
        int tmpPos = movingItem.Position;

        string tmpName = target.Name;
        string tmpDescr = target.Desciption;
        TPSA_Object.Type tmpType = target.Type;
        Texture tmpImage = target.InventoryImage;
        int tmpId = target.Id;
		int tmpQtd = target.Qtd;
        bool tmpEmpty = target.Empty;

        // The moving item's Type chooses the list: anything but Weapon swaps within Items, and
        // both Positions are used as indices into that one list.
        if (movingItem.Type != TPSA_Object.Type.Weapon)
        {
            Items[target.Position].Name = movingItem.Name;
            Items[target.Position].Desciption = movingItem.Desciption;
            Items[target.Position].Type = movingItem.Type;
            Items[target.Position].InventoryImage = movingItem.InventoryImage;
            Items[target.Position].Id = movingItem.Id;
			Items[target.Position].Qtd = movingItem.Qtd;
            Items[target.Position].Empty = movingItem.Empty;
            // Locked and Active stay with each slot and are not swapped.
            Items[target.Position].isMoving = false;

            Items[tmpPos].Name = tmpName;
            Items[tmpPos].Desciption = tmpDescr;
            Items[tmpPos].Type = tmpType;
            Items[tmpPos].InventoryImage = tmpImage;
            Items[tmpPos].Id = tmpId;
			Items[tmpPos].Qtd = tmpQtd;
            Items[tmpPos].Empty = tmpEmpty;
            Items[tmpPos].isMoving = false;
        }
        else
        {

            Weapons[target.Position].Name = movingItem.Name;
            Weapons[target.Position].Desciption = movingItem.Desciption;
            Weapons[target.Position].Type = movingItem.Type;
            Weapons[target.Position].InventoryImage = movingItem.InventoryImage;
            Weapons[target.Position].Id = movingItem.Id;
			Weapons[target.Position].Qtd = movingItem.Qtd;
            Weapons[target.Position].Empty = movingItem.Empty;
            Weapons[target.Position].isMoving = false;


            Weapons[tmpPos].Name = tmpName;
            Weapons[tmpPos].Desciption = tmpDescr;
            Weapons[tmpPos].Type = tmpType;
            Weapons[tmpPos].InventoryImage = tmpImage;
            Weapons[tmpPos].Id = tmpId;
			Weapons[tmpPos].Qtd = tmpQtd;
            Weapons[tmpPos].Empty = tmpEmpty;
            Weapons[tmpPos].isMoving = false;
        }

        // Clearing both fields ends the move, so a further MoveItem call does nothing until
        // SetMovingItem is called again.
        movingItem = null;
        IsMovingItem = false;
    }

//Inciando os slots dos itens
    void GenerateItems()
    {
        // The slot count is NumberOfLines times (ItemsPerLine + 1); with the defaults 3 and 5 that
        // is 18 slots, Positions 0 to 17.
        Items = new List<TPSA_InventoryItem>();
        int pos = 0;
        x = 9;
        y = -10;

        var selectedItem = SelectedSlotPrefab.GetComponent<TPSA_InventorySelectedItem>();
        selectedItem.Inventory = this;
        for (int i = 0; i < NumberOfLines; i++)
        {
           
            
            for (int n = 0; n < ItemsPerLine + 1; n++)
            {
                GameObject newItem = Instantiate(SlotPrefab);
                newItem.transform.SetParent(ItemsList.transform);
                newItem.GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0f);
				TPSA_InventoryItem script = newItem.gameObject.AddComponent<TPSA_InventoryItem>();

                script.Name = "Item";
                // Every slot starts locked and empty; AddItem unlocks a slot when it first fills
                // it.
                script.Locked = true;
                script.Active = true;
                script.Empty = true; //SE NAO FOR COLOCADO NENHUM ITEM NO INVENTARIO O BOOLEAN DEVE SER TRUE
                script.Position = pos;
                script.SlotItem = newItem.gameObject;
                // The slot prefab needs at least three children in this order: background image,
                // item image, quantity text.
                script.SlotImage = newItem.transform.GetChild(0).GetComponent<RawImage>(); //usa o codigo e coloca o componente script na ordem em que esta na hierarquia da unity
                script.InventoryImageObj = newItem.transform.GetChild(1).GetComponent<RawImage>(); //usa o codigo e coloca o componente script na ordem em que esta na hierarquia da unity
                script.ItemQtd = newItem.transform.GetChild(2).GetComponent<Text>(); //usa o codigo e coloca o componente script na ordem em que esta na hierarquia da unity
                script.ItemQtd.text = string.Empty;
                script.Inventory = this;
                script.x = x;
                script.y = y;
    
                Items.Add(script); //Adiciona na tabela

                x += 92; // coloca em conluna os prefabs na hierarquia da unity

                // A row wraps after ItemsPerLine + 1 slots; columns are 92 apart and rows 70 apart,
                // starting at (9, -10).
                if (n == ItemsPerLine)
                {
                    x = 9;
                    y -= 70;
                }
                pos++;
            }
        }
        
        SelectedSlotPrefab.transform.SetParent(ItemsList.transform);
    }
  
    void GenerateWeapons()
    {
        Weapons = new List<TPSA_InventoryItem>();
        int pos = 0;
        // A slot is created only while pos + 1 is below the weapon count, so there are at most
        // Weapons.Length - 1 slots; with 5 configured weapons slots 0 to 3 exist, and with 0 or 1
        // there are none.
        int maxW = PController.PWController.Weapons.Length;
        x = 9;
        y = -10;
        for (int i = 0; i < NumberOfLines; i++)
        {
            // The row loop also stops once the weapon count is used up, so no further row is
            // started.
            if (pos + 1 >= maxW)
            {
                break;
            }

            for (int n = 0; n < ItemsPerLine + 1; n++)
            {

                if (pos + 1 >= maxW)
                {
                    break;
                }

                GameObject newItem = Instantiate(SlotPrefab);
                newItem.transform.SetParent(WeaponsList.transform);
                newItem.GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0f);
                TPSA_InventoryItem script = newItem.gameObject.AddComponent<TPSA_InventoryItem>();
                script.Name = "Item";
                script.Locked = true;
                script.Active = true;
                script.Empty = true;
                script.Position = pos;
                script.SlotItem = newItem.gameObject;
                script.SlotImage = newItem.transform.GetChild(0).GetComponent<RawImage>();
                script.InventoryImageObj = newItem.transform.GetChild(1).GetComponent<RawImage>();
                script.ItemQtd = newItem.transform.GetChild(2).GetComponent<Text>();
                script.ItemQtd.text = string.Empty;
                script.Inventory = this;
                script.x = x;
                script.y = y;
                Weapons.Add(script);
                x += 92;

                if (n == ItemsPerLine)
                {
                    x = 9;
                    y -= 70;
                }
                pos++;
            }
        }
    }

    /// <summary>
    /// First, a non-empty slot with the same name, id and type takes the quantity: added when
    /// sumQtd is true and replaced otherwise, e.g. 3 plus 2 gives 5, or 2 with sumQtd false.
    /// Failing that, the first active empty slot is filled and unlocked; if none is free, nothing
    /// is stored.
    /// </summary>
    public void AddItem(string name, int id, TPSA_Object.Type type, string descr, int qtd, Texture img, bool sumQtd = true)
    {
        bool found = false;
        foreach (var it in Items)
        {
            if (it.Name == name && it.Id == id && it.Type == type && it.Empty == false)
            {
                found = true;
                if(sumQtd) { 
                    it.Qtd += qtd;
                }else {
                    it.Qtd = qtd;
                }

                

                it.ItemQtd.text = it.Qtd.ToString();
                break;
            }
        }

        if (!found)
        {
            foreach (var it in Items)
            {
                if (it.Active && it.Empty)
                {
                    // Items[it.Position] is it itself, because Position equals the list index.
                    Items[it.Position].Locked = false;
                    Items[it.Position].Empty = false;
                    Items[it.Position].Name = name;
                    Items[it.Position].Id = id;
                    Items[it.Position].Type = type;
                    Items[it.Position].Desciption = descr;
                    Items[it.Position].Qtd = qtd;
                    Items[it.Position].InventoryImage = img;
                    Items[it.Position].ItemQtd.text = qtd.ToString();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Matches the first slot by name, id and type, whether or not it is empty. A qtdLeft of 0 or
    /// more sets the count outright; the default -1 takes one away.
    /// </summary>
    public void UseItem(string name, int id, TPSA_Object.Type type, int qtdLeft = -1)
    {
        foreach (var it in Items)
        {
            if (it.Name == name && it.Id == id && it.Type == type)
            {
				if(qtdLeft > -1){
					it.Qtd = qtdLeft;
				}else { 
                	it.Qtd--;
				}

                it.ItemQtd.text = it.Qtd.ToString();

                // At 0 or below the slot becomes Empty but keeps its name and id; the next refresh
                // hides its icon and clears the count text.
                if (it.Qtd <= 0)
                {                    
                    it.Empty = true;
                }
                break;
            }
        }   
    }

    /// <summary>
    /// Does nothing if a non-empty slot already holds this id; otherwise the first active empty
    /// slot takes it. An empty name makes the slot use the Name of the config GetWeaponById finds
    /// for the id.
    /// </summary>
    public void AddWeapon(int id, string description, Texture texture, string name = "")
    {
        bool found = false;
        foreach(var w in Weapons)
        {
            if (w.Id == id && !w.Empty)
            {
                found = true;
                break;
            }
        }

        if (!found)
        {
            foreach (var wp in Weapons)
            {
                
                if (wp.Active && wp.Empty)
                {
                    TPSA_WeaponConfig wc = PController.PWController.GetWeaponById(id);
                    Weapons[wp.Position].Locked = false;
                    Weapons[wp.Position].Empty = false;
                    if (name.Length > 0)
                    {
                        Weapons[wp.Position].Name = name;
                    }else
                    {
                        Weapons[wp.Position].Name = wc.Name;
                    }
                    Weapons[wp.Position].Id = id;
                    Weapons[wp.Position].Type = TPSA_Object.Type.Weapon;
                    Weapons[wp.Position].Desciption = description;
                    Weapons[wp.Position].InventoryImage = texture;
                    // Weapon slots show no count text.
                    Weapons[wp.Position].ItemQtd.text = string.Empty;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only the first non-empty slot with the id is considered. The currently selected weapon
    /// cannot be dropped, and the method returns with nothing changed. Otherwise the weapon
    /// controller clears HasWeapon and hides the model, and the slot is marked Empty.
    /// </summary>
    public void DropWeapon(int id)
    {
        foreach(var w in Weapons)
        {
            if(w.Id == id && !w.Empty)
            {
                if(PController.PWController.CurrentSelectedWeapon != null)
                {
                    if(PController.PWController.CurrentSelectedWeapon.WeaponId == w.Id)
                    {
                        return;
                    }
                }
                PController.PWController.DropWeapon(w.Id);
                w.Empty = true;
                break;
            }
        }
    }

    /// <summary>
    /// pos must be a valid index into the chosen list, because List indexing throws otherwise;
    /// weapon picks Weapons over Items.
    /// </summary>
    public TPSA_InventoryItem GetInventoryItemByPosition(int pos, bool weapon = false)
    {
        if(!weapon && Items[pos] != null)
        {
            return Items[pos];
        }else if(weapon && Weapons[pos] != null)
        {
            return Weapons[pos];
        }

        return null;
    }

    /// <summary>
    /// Returns the first item slot of the type, also requiring a matching Id when id is above 0.
    /// Empty slots are not skipped, and null is returned when nothing matches.
    /// </summary>
    public TPSA_InventoryItem GetInventoryItemByType(TPSA_Object.Type type, int id = 0)
    {
        var count = Items.Count;
        if (count > 0)
        {
            for (var i = 0; i < count; i++)
            {
                if(id > 0)
                {
                    if(Items[i].Type == type && Items[i].Id == id)
                    {
                        return Items[i];
                    }
                }
                else if (Items[i].Type == type)
                {
                    return Items[i];
                }
            }
        }
        return null;
    }


}
