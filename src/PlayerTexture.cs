/*
 * One second after Start, sets each material under this object to a blue or red rim color by its
 * tag, with any tag other than Blue taking red. It also colors the object's minimap icon and sets
 * the main texture of the first skinned mesh found. Objects without PlayerShooting2 have the first
 * child of their minimap icon hidden.
 */
using UnityEngine;

public class PlayerTexture : MonoBehaviour {
    private GameObject MapUI;
    private Renderer[] outlineRen;
     public Texture[] tex;

    void Start()
    {
        Invoke("ColorChange", 1f);

    }

     void ColorChange () {
        // Renderer.materials returns this renderer's own material instances, so shared materials
        // elsewhere keep their color.
        outlineRen = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < outlineRen.Length; i++)
        {
            for (int j = 0; j < outlineRen[i].materials.Length; j++) {

                if (gameObject.tag == "Blue")
                {
                    outlineRen[i].materials[j].SetColor("_RimCol", Color.blue);
                }
                else
                {
                    outlineRen[i].materials[j].SetColor("_RimCol", Color.red);
                }

            }
        }
        // The minimap item component must exist here and already hold its created UI object by the
        // time this runs.
        MapUI = gameObject.GetComponent<bl_MiniMapItem>().cacheItem;
        if (gameObject.tag == "Blue")
        {
            MapUI.GetComponent<UnityEngine.UI.Image>().color = new Color32(76, 121, 180,255);
            // tex[0] is used for Blue and tex[1] for everything else.
            gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.SetTexture("_MainTex", tex[0]);
        }
        else
        {
            MapUI.GetComponent<UnityEngine.UI.Image>().color = new Color32(176, 62, 61, 255);
            gameObject.GetComponentInChildren<SkinnedMeshRenderer>().material.SetTexture("_MainTex", tex[1]);
        }
        if(!gameObject.GetComponent<PlayerShooting2>())
        {
            MapUI.transform.GetChild(0).gameObject.SetActive(false);
        }
       
	}
}
