/*
 * A timed capture point: a player tagged Blue or Red who stays in the flag's trigger fills a
 * progress bar, and after flagCaptureTime seconds the flag changes owner. The trigger callbacks
 * pick the capturing player and reset progress, and Update advances the fill on the HUD image and
 * the minimap icon. On completion, the master client writes the new owner into the room's custom
 * properties under this object's name. Every client then reacts in
 * OnPhotonCustomRoomPropertiesChanged, which calls UpdateFlagCapture to adjust the per-team
 * counters in GameManager and recolour the UI. The capturer's own client also awards score,
 * increments its "Flag" player property and broadcasts a notification.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Photon;

public class FlagDomination : Photon.MonoBehaviour

{
	Image flagUI,  flagUIBack;

	/// <summary>
	/// Compared against player tags. "general" matches neither "Blue" nor "Red", so either team can
	/// capture an unowned flag. Update sets it locally, and UpdateFlagCapture sets it from room
	/// properties.
	/// </summary>
	string flagOwnedTeam = "general";

	/// <summary>
	/// Kept apart from flagOwnedTeam because Update changes the owner before the room property
	/// arrives, so only this field shows which team's counter to decrement.
	/// </summary>
	string flagCountedTeam = "general"; // the team whose flag count holds this flag

	public Texture2D[] flagTexture;

	float flagCaptureTime = 5f; // time in seconds to capture the flag - longer time makes it harder to capture

	GameObject capturingPlayer;

	float time;

	bool capturingFlag;

	bool startupUIColourChanged; // for the startup only

	GameObject FlagUIMap;

	string notification;

	Animator anim;

	// Use this for initialization
	void Start ()
	{
		// Only objects named FlagA, FlagB or FlagC get their HUD and minimap references; any other
		// name leaves these fields null.
		if (gameObject.name == "FlagA")
		{
			flagUI = GameObject.Find("FlagAUI").GetComponent<Image>();

			flagUIBack = GameObject.Find("FlagABack").GetComponent<Image>();

			FlagUIMap = gameObject.GetComponent<bl_MiniMapItem>().cacheItem;

			flagUIBack.color = Color.white;

			flagUI.color = Color.white;

			anim = flagUIBack.GetComponent<Animator>();
		}

		if (gameObject.name == "FlagB")
		{
			flagUI = GameObject.Find("FlagBUI").GetComponent<Image>();
			
			flagUIBack = GameObject.Find("FlagBBack").GetComponent<Image>();
			
			FlagUIMap = gameObject.GetComponent<bl_MiniMapItem>().cacheItem;
			
			flagUIBack.color = Color.white;
			
			flagUI.color = Color.white;

			anim = flagUIBack.GetComponent<Animator>();
		}
		
		if (gameObject.name == "FlagC")
		{
			flagUI = GameObject.Find("FlagCUI").GetComponent<Image>();
			
			flagUIBack = GameObject.Find("FlagCBack").GetComponent<Image>();
			
			FlagUIMap = gameObject.GetComponent<bl_MiniMapItem>().cacheItem;
			
			flagUIBack.color = Color.white;
			
			flagUI.color = Color.white;

			anim = flagUIBack.GetComponent<Animator>();
		}

		// Both run once, five seconds after start. UpdateFlagCapture applies whatever owner the
		// room properties already hold, which also adds that flag to the team counters.
		Invoke("UpdateFlagCapture", 5f);

		Invoke("FlagNameAssign", 5f);
	}

	/// <summary>
	/// Writes the flag's letter into the first child Text of the minimap icon.
	/// </summary>
	void FlagNameAssign ()
	{
		if (gameObject.name == "FlagA")
		{
			FlagUIMap.transform.GetChild(0).GetComponent<Text>().text = "A";
		}
		else if (gameObject.name == "FlagB")
		{
			FlagUIMap.transform.GetChild(0).GetComponent<Text>().text = "B";
		}
		else if (gameObject.name == "FlagC")
		{
			FlagUIMap.transform.GetChild(0).GetComponent<Text>().text = "C";
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A destroyed capturer compares as false in Unity, so that case drops to the reset branch
		// below.
		if (capturingPlayer)
		{
			// Once the capture completes, flagOwnedTeam equals the capturer's tag and progress
			// stops. capturingFlag stays true, so no one else can start a capture until this
			// player leaves.
			if (capturingFlag && capturingPlayer.tag != flagOwnedTeam)
			{
				if (!startupUIColourChanged)
				{
					if (capturingPlayer.tag == "Blue")
					{
						// The fill takes the capturer's colour, as seen from the local player's
						// team.
						flagUI.color = TeamColorMange("blue");

						FlagUIMap.transform.GetChild(1).GetComponent<Image>().color = TeamColorMange("blue");

					}
					else if (capturingPlayer.tag == "Red")
					{
						flagUI.color = TeamColorMange("red");

						FlagUIMap.transform.GetChild(1).GetComponent<Image>().color = TeamColorMange("red");
					}
				}

				time += Time.deltaTime;

				// With the 5 s default, 2 s inside gives a fill of 0.4. Completion happens on the
				// first frame where time exceeds 5.
				flagUI.fillAmount = time / flagCaptureTime;

				FlagUIMap.transform.GetChild(1).GetComponent<Image>().fillAmount = time / flagCaptureTime;

				// The capture animation plays only on the capturer's own client. The GetBool check
				// keeps it from being set again every frame.
				if (capturingPlayer.GetComponent<PhotonView>().isMine && !anim.GetBool("Capture"))
				{
					anim.SetBool("Capture", true);
				}

				if (time > flagCaptureTime)
				{
					flagUI.fillAmount = 0;

					FlagUIMap.transform.GetChild(1).GetComponent<Image>().fillAmount = 0;

					// Set locally at once so the owner check above stops progress before the room
					// property comes back.
					flagOwnedTeam = capturingPlayer.tag;

					time = 0;

					if (capturingPlayer.tag == "Blue")
					{
						// Only the master client writes ownership. The key is the object name, so
						// each flag has its own entry, for example "FlagA" -> "Blue".
						if (PhotonNetwork.isMasterClient)
						{
							var customPropertiesToSet = new Hashtable {{gameObject.name, "Blue"} };
							PhotonNetwork.room.SetCustomProperties(customPropertiesToSet);
						}

						// Texture index 0 is used for Blue and index 1 for Red.
						transform.GetChild(0).GetComponent<Renderer>().material.SetTexture("_MainTex", flagTexture[0]);

						flagUIBack.color = TeamColorMange("blue");

						// The fill colour switches to the opposing team, ready for a recapture.
						flagUI.color = TeamColorMange("red");

						FlagUIMap.transform.GetChild(1).GetComponent<Image>().color = TeamColorMange("red");

						FlagUIMap.GetComponent<Image>().color = TeamColorMange("blue");

						if (capturingPlayer.GetComponent<PhotonView>().isMine)
						{

							GameManager.Instance.ScorePopup(new Vector3(transform.position.x, transform.position.y + 5f, transform.position.z), 100);

							anim.SetBool("Capture", false);

							GameManager.Instance.GenerateNotification("1,FLAG CAPTURED", 3f);

							notification = "2," + capturingPlayer.GetComponent<PhotonView>().owner.NickName + "," + capturingPlayer.GetComponent<PhotonView>().owner.GetTeam();

							GameManager.Instance.notificationAudio.clip = GameManager.Instance.audioclip[1];

							GameManager.Instance.notificationAudio.Play();

							capturingPlayer.GetComponent<PhotonView>().RPC("GenerateNotification", PhotonTargets.All, notification);

							// The stored value is turned into text and parsed. For example, a
							// stored 2 becomes "2", then 3 is written back to the local player,
							// who owns the capturer here.
							int flagCount = int.Parse(capturingPlayer.GetComponent<PhotonView>().owner.CustomProperties["Flag"] + string.Empty);

							flagCount = flagCount + 1;

							var customPropertiesToSetFlag = new Hashtable {{"Flag", flagCount}};
							
							PhotonNetwork.player.SetCustomProperties(customPropertiesToSetFlag);

							PhotonNetwork.player.AddScore(100);

							AchivementAndLeaderBoard.Instance.DominationDone();

						}
					}
					// Mirrors the Blue branch, with texture 1 and the colours swapped.
					if (capturingPlayer.tag == "Red")
					{
						if (PhotonNetwork.isMasterClient)
						{
							var customPropertiesToSet = new Hashtable {{gameObject.name, "Red"} };
							
							PhotonNetwork.room.SetCustomProperties(customPropertiesToSet);
						}
						
						transform.GetChild(0).GetComponent<Renderer>().material.SetTexture("_MainTex", flagTexture[1]);

						flagUIBack.color = TeamColorMange("red");

						flagUI.color = TeamColorMange("blue");

						FlagUIMap.transform.GetChild(1).GetComponent<Image>().color = TeamColorMange("blue");

						FlagUIMap.GetComponent<Image>().color = TeamColorMange("red");

						if (capturingPlayer.GetComponent<PhotonView>().isMine)
						{
							anim.SetBool("Capture", false);

							GameManager.Instance.ScorePopup(new Vector3(transform.position.x, transform.position.y + 5f, transform.position.z), 100);

							GameManager.Instance.GenerateNotification("1,FLAG CAPTURED", 3f);

							notification = "2," + capturingPlayer.GetComponent<PhotonView>().owner.NickName + "," + capturingPlayer.GetComponent<PhotonView>().owner.GetTeam();

							GameManager.Instance.notificationAudio.clip = GameManager.Instance.audioclip[1];
							
							GameManager.Instance.notificationAudio.Play();

							capturingPlayer.GetComponent<PhotonView>().RPC("GenerateNotification", PhotonTargets.All, notification);

							int flagCount = int.Parse(capturingPlayer.GetComponent<PhotonView>().owner.CustomProperties["Flag"] + string.Empty);

							flagCount = flagCount + 1;

							var customPropertiesToSetFlag = new Hashtable {{"Flag", flagCount}};
							
							PhotonNetwork.player.SetCustomProperties(customPropertiesToSetFlag);

							PhotonNetwork.player.AddScore(100);

							AchivementAndLeaderBoard.Instance.DominationDone();
						}
					}
					
				}
			}
		}
		else if (capturingFlag)
		{
			// The capturer is gone, so progress and the animation are cleared. Any exception from
			// the minimap lookup is swallowed.
			capturingFlag = false;

			anim.SetBool("Capture", false);
			
			time = 0;
			
			flagUI.fillAmount = 0;

			try
			{
				FlagUIMap.transform.GetChild(1).GetComponent<Image>().fillAmount = 0;
			}

			catch (Exception) 
			{
				// ignored
			}
		}
	}
	
	/// <summary>
	/// Runs on each client when room properties change. It acts only if this flag's name is a key;
	/// the value check looks at every entry in the changed set.
	/// </summary>
	void OnPhotonCustomRoomPropertiesChanged (Hashtable prop)
	{
		//flag onwer has been changed
		if (prop.ContainsKey(gameObject.name))
		{
			if (prop.ContainsValue("Blue") || prop.ContainsValue("Red"))
			{
				UpdateFlagCapture();
			}
		}

	}

	void UpdateFlagCapture ()
	{
		// A missing key yields null, which falls through to the all-white branch.
		var v = PhotonNetwork.room.CustomProperties[gameObject.name];

		if ("Red".Equals(v))
		{
			// The other team's count drops only if this flag was counted as theirs. Update has
			// already recoloured the UI for the capturer, so the colours can't tell.
			if (flagCountedTeam == "Blue")
			{
				// Example: Blue holds the flag (blue 1, red 0) and Red captures it, giving blue 0
				// and red 1. A capture from neutral only increments.
				GameManager.Instance.blueFlagCapture = GameManager.Instance.blueFlagCapture - 1;
			}

			GameManager.Instance.redFlagcapture = GameManager.Instance.redFlagcapture + 1;

			flagCountedTeam = "Red";

			flagOwnedTeam = "Red";

			flagUIBack.color = TeamColorMange("red");

			flagUI.color = TeamColorMange("blue");

			FlagUIMap.GetComponent<Image>().color = TeamColorMange("red");

			FlagUIMap.transform.GetChild(1).GetComponent<Image>().color = TeamColorMange("blue");
		}
		else if ("Blue".Equals(v))
		{
			// Same bookkeeping as the Red case, mirrored.
			if (flagCountedTeam == "Red")
			{
				GameManager.Instance.redFlagcapture = GameManager.Instance.redFlagcapture - 1;
			}

			GameManager.Instance.blueFlagCapture = GameManager.Instance.blueFlagCapture + 1;

			flagCountedTeam = "Blue";

			flagOwnedTeam = "Blue";

			flagUIBack.color = TeamColorMange("blue");
			
			flagUI.color = TeamColorMange("red");

			FlagUIMap.GetComponent<Image>().color = TeamColorMange("blue");

			FlagUIMap.transform.GetChild(1).GetComponent<Image>().color = TeamColorMange("red");
		}
		else
		{
			flagUI.color = Color.white;

			flagUIBack.color = Color.white;

			FlagUIMap.GetComponent<Image>().color = Color.white;

			FlagUIMap.transform.GetChild(1).GetComponent<Image>().color = Color.white;
		}
	}

	/// <summary>
	/// Colours are relative to the viewer: the viewer's own team gets the blue RGB and the enemy
	/// team gets the red RGB. A Red-team viewer asking for "red" receives the blue RGB. White is
	/// returned for an unknown name or when the local team is neither blue nor red.
	/// </summary>
	Color32 TeamColorMange(string teamName)
	{

		if (teamName == "blue")
		{
			if (PhotonNetwork.player.GetTeam() == PunTeams.Team.blue) 

			{
				return new Color32(71, 121, 180, 255);
			}
			else if (PhotonNetwork.player.GetTeam() == PunTeams.Team.red) 

			{   
				return new Color32(176, 62, 61, 255);
			}
		}
		else if (teamName == "red")
		{
			if (PhotonNetwork.player.GetTeam() ==  PunTeams.Team.blue) 

			{
				return new Color32(176, 62, 61, 255);
			}
			else if (PhotonNetwork.player.GetTeam() == PunTeams.Team.red) 

			{   
				return new Color32(71, 121, 180, 255);
			}
		}
		return new Color32(255, 255, 255, 255);
	}

	/// <summary>
	/// Starts a capture only when none is running and the entrant's team doesn't own the flag.
	/// Progress restarts from zero.
	/// </summary>
	void OnTriggerEnter (Collider col)
	{
		if (!capturingFlag)
		{
			if (col.tag == "Blue" || col.tag == "Red")
			{
				
				if (col.tag != flagOwnedTeam)
				{
					time = 0;
					
					capturingPlayer = col.gameObject;
					
					capturingFlag = true;
					
					flagUI.fillAmount = 0;
					
					FlagUIMap.transform.GetChild(1).GetComponent<Image>().fillAmount = 0;
				}
			}	
		}
	}

	/// <summary>
	/// Same as OnTriggerEnter, so a player already standing inside starts capturing once
	/// capturingFlag clears or the owner changes.
	/// </summary>
	void OnTriggerStay (Collider col)
	{
		if (!capturingFlag)
		{
			if (col.tag == "Blue" || col.tag == "Red")
			{
				
				if (col.tag != flagOwnedTeam)
				{
					time = 0;
					
					capturingPlayer = col.gameObject;
					
					capturingFlag = true;

					flagUI.fillAmount = 0;

					FlagUIMap.transform.GetChild(1).GetComponent<Image>().fillAmount = 0;
				}
			}	
		}
	}
	
	/// <summary>
	/// Only the capturing player's exit resets progress; other colliders leaving are ignored.
	/// </summary>
	void OnTriggerExit (Collider col)
	{
		if (capturingPlayer)
		{
			if (col.gameObject == capturingPlayer.gameObject)
			{
				time = 0;
				
				capturingFlag = false;

				flagUI.fillAmount = 0;
				
				FlagUIMap.transform.GetChild(1).GetComponent<Image>().fillAmount = 0;

				if (capturingPlayer.GetComponent<PhotonView>().isMine)
				{
					anim.SetBool("Capture", false);
				}
			}
		}
	}
}
