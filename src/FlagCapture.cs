/*
 * Keeps one team flag in step across a Photon room by storing its state in a room custom property
 * string, redflagposition or blueflagposition, chosen by the object's RedFlag or BlueFlag tag. The
 * first character of that string is the state: 0 followed by an actor number means carried, 1
 * followed by x,z means dropped there, and 2 means at base. Trigger, stay and per-frame callbacks
 * write new states from local physics and health, and the room-property callback applies them on
 * each client by finding the carrier, moving the flag and setting the minimap label.
 * UpdateFlagCaptureAll, run once five seconds after Start, applies the current state for a late
 * joiner and also assigns the label fields that the callback writes to.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

//This class is for whole flag capture system
public class FlagCapture : Photon.MonoBehaviour {

    /// <summary>
    /// The carrier's GameObject as last found by actor number; Update moves the flag with it and
    /// OnTriggerStay checks it for water. It is cleared only when the state returns to 2, and a
    /// lookup that finds no match leaves it as it was.
    /// </summary>
    private GameObject capturingPlayer;

    /// <summary>
    /// Scene position taken in Start; state 2 puts the flag back here.
    /// </summary>
    private Vector3 startPosition;
    /// <summary>
    /// Label under this flag's minimap marker, assigned only in UpdateFlagCaptureAll; only the
    /// field matching the object's tag is ever used.
    /// </summary>
    private UnityEngine.UI.Text redText;
    private UnityEngine.UI.Text blueText;

    /// <summary>
    /// Holds the last text sent by RPC on a capture, in the form 2,nickname,team.
    /// </summary>
    private string notification;

    void Start()
    {
        startPosition = transform.position;
        // Both calls run once, five seconds after Start; until then redText and blueText are unset
        // and a late joiner sees the flag at its scene position.
        Invoke("UpdateFlagCaptureAll", 5);
        Invoke("FlagColorChange", 5);
    }

    /// <summary>
    /// Reads the marker's current image colour and recolours it from the local player's team: with
    /// the first colour, a blue player keeps it and a red player gets the second; with the second,
    /// a blue player keeps it and a red player gets the first. So the two colours swap only for red
    /// players, while a player on no team, or a marker of any other colour, is left untouched.
    /// Start invokes it once, so the swap is not repeated.
    /// </summary>
    void FlagColorChange()
    {
        if (gameObject.GetComponent<bl_MiniMapItem>().cacheItem.transform.GetComponent<UnityEngine.UI.Image>().color == new Color32(176, 62, 61, 255))
        {
            if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
            {


                gameObject.GetComponent<bl_MiniMapItem>().cacheItem.transform.GetComponent<UnityEngine.UI.Image>().color = new Color32(176, 62, 61, 255);



            }
            else if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.red)
            {
                gameObject.GetComponent<bl_MiniMapItem>().cacheItem.transform.GetComponent<UnityEngine.UI.Image>().color = new Color32(76, 121, 180, 255);
            }
        }
        else if (gameObject.GetComponent<bl_MiniMapItem>().cacheItem.transform.GetComponent<UnityEngine.UI.Image>().color == new Color32(76, 121, 180, 255))
        {
            if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
            {
                gameObject.GetComponent<bl_MiniMapItem>().cacheItem.transform.GetComponent<UnityEngine.UI.Image>().color = new Color32(76, 121, 180, 255);
            }
            else if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.red)
            {
                gameObject.GetComponent<bl_MiniMapItem>().cacheItem.transform.GetComponent<UnityEngine.UI.Image>().color = new Color32(176, 62, 61, 255);
            }
        }
    }

    /// <summary>
    /// Turns a player's touch into a state change for this flag, on every client whose physics sees
    /// the touch. An enemy touch takes the flag as 0 plus the owner's actor number, so owner 7
    /// writes 07. A touch by the flag's own team returns a dropped flag to base, or, when this flag
    /// is at base and the enemy flag is carried by the toucher, scores the capture.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        // The room must already hold both position keys as non-empty strings; an absent key or an
        // empty value throws when indexed here.
        if (gameObject.tag == "RedFlag")
        {
            // A carried flag ignores every touch, including its own carrier's collider as the flag
            // follows them, so only states 1 and 2 reach the code below.
            if (!PhotonNetwork.room.CustomProperties["redflagposition"].ToString()[0].ToString().Equals("0"))
            {
                // Only colliders whose object is named exactly Player count; the Blue or Red tag
                // decides the team.
                if ((collider.name == "Player"))
                {
                    if (collider.tag == "Blue")
                    {//This ensures that the capturing player is from the opposite team

                        ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
                        // The carrier is the touching player's owner. Every client runs this
                        // trigger, so several clients may write at once and the last write wins.
                        myCustomProperties1.Add("redflagposition", "0" + collider.GetComponent<PhotonView>().ownerId.ToString());
                        PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
                    }
                    else if (collider.tag == "Red")
                    {//The player belongs to the flag's own team

                        // After the outer check this flag's state is 1 or 2: state 2 leads to the
                        // capture check and state 1 to the return branch below.
                        if (PhotonNetwork.room.CustomProperties["redflagposition"].ToString()[0].ToString().Equals("2"))
                        {//Ensures that the flag was at base

                            if (PhotonNetwork.room.CustomProperties["blueflagposition"].ToString()[0].ToString().Equals("0"))
                            {//Ensures that the player was carrying the flag

                                // Strips the leading 0 to get the carrier's actor number, so 012
                                // gives 12.
                                int actorID = int.Parse(PhotonNetwork.room.CustomProperties["blueflagposition"].ToString().Substring(1, PhotonNetwork.room.CustomProperties["blueflagposition"].ToString().Length - 1));
                                if (PhotonNetwork.player.ID == actorID && collider.GetComponent<PhotonView>().ownerId == actorID)
                                {//Checks whether the player is the same one


                                    // AddScore runs only where both the local player and the
                                    // touching player are the carrier, so a mate's touch pays
                                    // nothing.
                                    PhotonNetwork.player.AddScore(250);
                                    {
                                        // On the carrier's client only the touching player's own
                                        // PhotonView passes this, so the popup, notifications and
                                        // property write below come from that one client.
                                        if (collider.GetComponent<PhotonView>().isMine)
                                        {
                                            // The popup appears five units above the flag.
                                            GameManager.Instance.ScorePopup(new Vector3(transform.position.x, transform.position.y + 5, transform.position.z), 250);
                                            GameManager.Instance.GenerateNotification("1,FLAG CAPTURED",3);
                                            notification = "2," + collider.GetComponent<PhotonView>().owner.NickName + "," + collider.GetComponent<PhotonView>().owner.GetTeam();
                                            GameManager.Instance.notificationAudio.clip = GameManager.Instance.audioclip[1];
                                            GameManager.Instance.notificationAudio.Play();
                                            // The RPC goes to all clients through the carrier's
                                            // view, so every player gets the 2,nickname,team
                                            // notification, while the FLAG CAPTURED message above
                                            // is shown only on this client.
                                            collider.GetComponent<PhotonView>().RPC("GenerateNotification", PhotonTargets.All, notification);
                                            // The carrier's Flag property must already hold an
                                            // integer; if it is unset it concatenates to an empty
                                            // string and int.Parse throws before the flags are
                                            // reset.
                                            int flagno = int.Parse(collider.GetComponent<PhotonView>().owner.CustomProperties["Flag"] + string.Empty);
                                            flagno = flagno + 1;
                                            ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
                                            myCustomProperties1.Add("Flag", flagno);
                                            // Written on the local player, who by the checks above
                                            // is the carrier.
                                            PhotonNetwork.player.SetCustomProperties(myCustomProperties1);
                                            AchivementAndLeaderBoard.Instance.FlagCaptureDone();

                                            // Resets both flags to base in one write, so the enemy
                                            // flag leaves the carrier and this flag stays at base.
                                            FlagCaptured(); //Executes if player captured the flag of the other team.
                                            // The capture is passed to GameManager's red-side
                                            // update because it completes at the red flag.
                                            GameManager.Instance.RedFlagCaptureScoreUpdate();
                                        }

                                    }

                                }




                            }
                        }
                        else
                        {//Returns the flag to its base

                            // Reached when a red player touches the red flag in state 1, so the
                            // dropped flag goes back to base.
                            ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
                            myCustomProperties1.Add("redflagposition", "2");
                            PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
                        }
                    }
                }
            }

        }

        //Similar to above
        if (gameObject.tag == "BlueFlag")
        {
            // Mirrors the red block with the team tags and property keys swapped; the blue flag's
            // own team is Blue.
            if (!PhotonNetwork.room.CustomProperties["blueflagposition"].ToString()[0].ToString().Equals("0"))
            {
                if ((collider.name == "Player"))
                {
                    if (collider.tag == "Red")
                    {//This ensures that the capturing player is from the opposite team

                        // Same take write as for the red flag, stored under this flag's key.
                        ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
                        myCustomProperties1.Add("blueflagposition", "0" + collider.GetComponent<PhotonView>().ownerId.ToString());
                        PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
                    }
                    else if (collider.tag == "Blue")
                    {//The player belongs to the flag's own team
                        if (PhotonNetwork.room.CustomProperties["blueflagposition"].ToString()[0].ToString().Equals("2"))
                        {//Ensures that the flag was at base
                            if (PhotonNetwork.room.CustomProperties["redflagposition"].ToString()[0].ToString().Equals("0"))
                            {//Ensures that the player was carrying the flag

                                // Reads the red flag's carrier, since a blue capture needs the
                                // blue player to be holding it.
                                int actorID = int.Parse(PhotonNetwork.room.CustomProperties["redflagposition"].ToString().Substring(1, PhotonNetwork.room.CustomProperties["redflagposition"].ToString().Length - 1));
                                if (PhotonNetwork.player.ID == actorID && collider.GetComponent<PhotonView>().ownerId == actorID)
                                {//Checks whether the player is the same one

                                    PhotonNetwork.player.AddScore(250);
                                    
                                    {
                                        if (collider.GetComponent<PhotonView>().isMine)
                                        {
                                            GameManager.Instance.ScorePopup(new Vector3(transform.position.x, transform.position.y + 5, transform.position.z), 250);
                                            GameManager.Instance.GenerateNotification("1,FLAG CAPTURED",3);
                                            notification = "2," + collider.GetComponent<PhotonView>().owner.NickName + "," + collider.GetComponent<PhotonView>().owner.GetTeam();
                                            GameManager.Instance.notificationAudio.clip = GameManager.Instance.audioclip[1];
                                            GameManager.Instance.notificationAudio.Play();
                                            collider.GetComponent<PhotonView>().RPC("GenerateNotification", PhotonTargets.All, notification);
                                            int flagno = int.Parse(collider.GetComponent<PhotonView>().owner.CustomProperties["Flag"] + string.Empty);
                                            flagno = flagno + 1;
                                            ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
                                            myCustomProperties1.Add("Flag", flagno);
                                            PhotonNetwork.player.SetCustomProperties(myCustomProperties1);
                                            AchivementAndLeaderBoard.Instance.FlagCaptureDone();

                                            FlagCaptured(); //Executes if player captured the flag of the other team.
                                            // A capture completed at the blue flag calls the
                                            // blue-side update.
                                            GameManager.Instance.BlueFlagCaptureScoreUpdate();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {//Returns the flag to its base
                            // A dropped blue flag touched by a blue player goes back to base.
                            ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
                            myCustomProperties1.Add("blueflagposition", "2");
                            PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends this flag home while its carrier is underwater and the flag overlaps a Water-tagged
    /// collider. It runs on every physics step on each client where both hold, so the same write of
    /// 2 can repeat until the property callback clears capturingPlayer.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        //Returning the red flag to base when its carrier is under the water
        if (gameObject.tag == "RedFlag" && other.gameObject.tag == "Water" && capturingPlayer && capturingPlayer.GetComponent<PlayerHealth>().underwater)
        {
            // Writes only this flag's key, leaving the other flag's state as it is.
            ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
            myCustomProperties1.Add("redflagposition", "2");
            PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
        }

        //Returning the blue flag to base when its carrier is under the water
        if (gameObject.tag == "BlueFlag" && other.gameObject.tag == "Water" && capturingPlayer && capturingPlayer.GetComponent<PlayerHealth>().underwater)
        {
            ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
            myCustomProperties1.Add("blueflagposition", "2");
            PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
        }
    }

    //Change the position of the red and blue flag to base (identified by 2)
    void FlagCaptured()
    {
        // Both keys go in one Hashtable, so they are sent in a single property update rather than
        // two.
        ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
        myCustomProperties1.Add("redflagposition", "2");
        myCustomProperties1.Add("blueflagposition", "2");
        PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
    }

    //Update each frame
    void Update()
    {


        // Each frame a live carrier takes the flag along; a dead carrier's owner or, when no
        // carrier object is held, the master client turns a carried state into a drop at the
        // flag's current spot.
        if (gameObject.tag == "RedFlag")
        {
            // Unity's object test is false once the carrier's GameObject is destroyed as well as
            // when none was found, which sends control to the master-client branch.
            if (capturingPlayer)
            {
                if (capturingPlayer.GetComponent<PlayerHealth>().currentHealth > 0)
                {
                    // The flag snaps to the carrier's first child each frame, so the carrier
                    // object needs at least one child.
                    transform.position = capturingPlayer.transform.GetChild(0).position;
                }
                else
                {
                    //If the capturing player is dead, the flag is dropped where it is
                    if (PhotonNetwork.room.CustomProperties["redflagposition"].ToString()[0].ToString().Equals("0") && capturingPlayer.GetComponent<PhotonView>().isMine)
                    {
                        // Only the dead carrier's owner writes, so one client reports the drop,
                        // and the state check stops further writes once the property no longer
                        // starts with 0.
                        ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
                        // Other clients parse this string, so the numbers are culture-invariant.
                        myCustomProperties1.Add("redflagposition", "1" + transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + transform.position.z.ToString(CultureInfo.InvariantCulture));
                        PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
                    }
                }
            }
            else if (PhotonNetwork.inRoom)
            {//The master client drops a flag whose carrier is not found
                // Only the master client writes here, so a carried flag whose carrier object is
                // gone is dropped by a single client.
                if (PhotonNetwork.room.CustomProperties["redflagposition"].ToString()[0].ToString().Equals("0") && PhotonNetwork.isMasterClient)
                {
                    ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
                    // Example: a flag at x 12.5 and z -3 gives 112.5,-3; the height is not stored
                    // and is read back as 0.
                    myCustomProperties1.Add("redflagposition", "1" + transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + transform.position.z.ToString(CultureInfo.InvariantCulture));
                    PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
                }
            }

        }


        // Same per-frame logic for the blue flag and its key.
        if (gameObject.tag == "BlueFlag")
        {
            if (capturingPlayer)
            {
                if (capturingPlayer.GetComponent<PlayerHealth>().currentHealth > 0)
                {
                    transform.position = capturingPlayer.transform.GetChild(0).position;
                }
                else
                {
                    //If the capturing player is dead, the flag is dropped where it is
                    if (PhotonNetwork.room.CustomProperties["blueflagposition"].ToString()[0].ToString().Equals("0") && capturingPlayer.GetComponent<PhotonView>().isMine)
                    {
                        ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
                        myCustomProperties1.Add("blueflagposition", "1" + transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + transform.position.z.ToString(CultureInfo.InvariantCulture));
                        PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
                    }
                }
            }
            else if (PhotonNetwork.inRoom)
            {//The master client drops a flag whose carrier is not found
                // Master-client drop for the blue flag, written at the position it last followed.
                if (PhotonNetwork.room.CustomProperties["blueflagposition"].ToString()[0].ToString().Equals("0") && PhotonNetwork.isMasterClient)
                {
                    ExitGames.Client.Photon.Hashtable myCustomProperties1 = new ExitGames.Client.Photon.Hashtable();
                    myCustomProperties1.Add("blueflagposition", "1" + transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + transform.position.z.ToString(CultureInfo.InvariantCulture));
                    PhotonNetwork.room.SetCustomProperties(myCustomProperties1);
                }
            }

        }
    }

    //This method is called for newly joined player, to show the flags properly,
    //otherwise they will see them at their base position which is incorrect
    void UpdateFlagCaptureAll()
    {

        // Reads the state string once and applies it as the property callback does, but also
        // fetches the minimap label; capturingPlayer starts unset here, so a state-0 lookup that
        // finds nothing leaves it null and Update's master branch then drops the flag.
        if (gameObject.tag == "RedFlag")
        {
            // The label is the first child of the marker's cached item.
            redText = gameObject.GetComponent<bl_MiniMapItem>().cacheItem.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
            // Read from the room rather than from an event, so it reflects every write made before
            // this runs.
            string position = PhotonNetwork.room.CustomProperties["redflagposition"].ToString();
            if (position[0].ToString().Equals("0"))
            {//If the player is carrying the flag, put the flag infront of him (in the scene)

                int actorID = int.Parse(position.Substring(1, position.Length - 1));
                // Scans every PhotonView in the scene; the carrier is one owned by the actor that
                // also has PlayerHealth, and when several match the last one found wins.
                PhotonView[] players = FindObjectsOfType(typeof(PhotonView)) as PhotonView[];
                for (int i = 0; i < players.Length; i++)
                {
                    {
                        if ((players[i].ownerId == actorID) && (players[i].gameObject.GetComponent<PlayerHealth>()) )
                        {
                            capturingPlayer = players[i].gameObject;
                        }
                    }
                }
                // Labels depend on the local team: for the red flag a blue player sees Escort,
                // Grab, Grab for states 0, 1 and 2, and anyone else sees Kill, Return, Defend.
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    redText.text = "Escort";
                else
                    redText.text = "Kill";
            }
            else if (position[0].ToString().Equals("1"))
            {//If the flag if free, check the position in which it was dropped
                string[] parts = position.Substring(1, position.Length - 1).Split(',');
                // Example: state 112.5,-3 places the flag at (12.5, 0, -3); parsing is
                // culture-invariant to match how Update wrote the numbers.
                transform.position = new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), 0, float.Parse(parts[1], CultureInfo.InvariantCulture));
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    redText.text = "Grab";
                else
                    redText.text = "Return";
            }
            else if (position[0].ToString().Equals("2"))
            {//Put the flag at it's starting point
                // startPosition is taken in Start, so the scene placement of the flag is its
                // base.
                transform.position = startPosition;
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    redText.text = "Grab";
                else
                    redText.text = "Defend";
            }
        }

        //Same as above


        if (gameObject.tag == "BlueFlag")
        {
            // Blue mirror: a blue player sees Kill, Return, Defend for states 0, 1 and 2, and
            // anyone else sees Escort, Grab, Grab.
            blueText = gameObject.GetComponent<bl_MiniMapItem>().cacheItem.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
            string position = PhotonNetwork.room.CustomProperties["blueflagposition"].ToString();
            if (position[0].ToString().Equals("0"))
            {//If the player is carrying the flag, put the flag infront of him (in the scene)

                int actorID = int.Parse(position.Substring(1, position.Length - 1));
                PhotonView[] players = FindObjectsOfType(typeof(PhotonView)) as PhotonView[];
                for (int i = 0; i < players.Length; i++)
                {
                    {
                        if ((players[i].ownerId == actorID) && (players[i].gameObject.GetComponent<PlayerHealth>()))
                        {
                            capturingPlayer = players[i].gameObject;
                        }
                    }
                }
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    blueText.text = "Kill";
                else
                    blueText.text = "Escort";
            }
            else if (position[0].ToString().Equals("1"))
            {//If the flag if free, check the position in which it was dropped
                string[] parts = position.Substring(1, position.Length - 1).Split(',');
                transform.position = new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), 0, float.Parse(parts[1], CultureInfo.InvariantCulture));
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    blueText.text = "Return";
                else
                    blueText.text = "Grab";
            }
            else if (position[0].ToString().Equals("2"))
            {//Put the flag at it's starting point
                // startPosition here is this blue flag's own Start position.
                transform.position = startPosition;
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    blueText.text = "Defend";
                else
                    blueText.text = "Grab";
            }
        }

    }

    //Change the position of flags and the capture staus for newly joined players when It's updated on other players
    void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable prop)
    {
        // Handles only updates that carry this flag's key, so a change to the other flag's key
        // alone leaves this one as it is; redText must already have been set by
        // UpdateFlagCaptureAll.
        if (gameObject.tag == "RedFlag" && prop.ContainsKey("redflagposition"))
        {
            // Unlike UpdateFlagCaptureAll, this reads the value from the changed set rather than
            // from the room.
            if (prop["redflagposition"].ToString()[0].ToString().Equals("0"))
            {//Same as update all, for three different state of flag capture status
                int actorID = int.Parse(prop["redflagposition"].ToString().Substring(1, prop["redflagposition"].ToString().Length - 1));
                // If no view matches, capturingPlayer keeps its earlier value rather than becoming
                // null.
                PhotonView[] players = FindObjectsOfType(typeof(PhotonView)) as PhotonView[];
                for (int i = 0; i < players.Length; i++)
                {
                    {
                        if ((players[i].ownerId == actorID) && (players[i].gameObject.GetComponent<PlayerHealth>()))
                        {
                            capturingPlayer = players[i].gameObject;
                        }
                    }
                }
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    redText.text = "Escort";
                else
                    redText.text = "Kill";
            }
            else if (prop["redflagposition"].ToString()[0].ToString().Equals("1"))
            {
                // The drop branch moves the flag but leaves capturingPlayer as it was.
                string position = prop["redflagposition"].ToString();
                string[] parts = position.Substring(1, position.Length - 1).Split(',');
                transform.position = new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), 0, float.Parse(parts[1], CultureInfo.InvariantCulture));
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    redText.text = "Grab";
                else
                    redText.text = "Return";
            }
            else if (prop["redflagposition"].ToString()[0].ToString().Equals("2"))
            {
                // Clearing the carrier stops Update from following them and ends OnTriggerStay's
                // water checks for this flag.
                capturingPlayer = null;
                transform.position = startPosition;
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    redText.text = "Grab";
                else
                    redText.text = "Defend";
            }
        }

        // Blue mirror, keyed on blueflagposition, with the label texts swapped by team.
        if (gameObject.tag == "BlueFlag" && prop.ContainsKey("blueflagposition"))
        {
            if (prop["blueflagposition"].ToString()[0].ToString().Equals("0"))
            {//Same as update all, for three different state of flag capture status
                int actorID = int.Parse(prop["blueflagposition"].ToString().Substring(1, prop["blueflagposition"].ToString().Length - 1));
                PhotonView[] players = FindObjectsOfType(typeof(PhotonView)) as PhotonView[];
                for (int i = 0; i < players.Length; i++)
                {
                    {
                        if ((players[i].ownerId == actorID) && (players[i].gameObject.GetComponent<PlayerHealth>()))
                        {
                            capturingPlayer = players[i].gameObject;
                        }
                    }
                }
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    blueText.text = "Kill";
                else
                    blueText.text = "Escort";
            }
            else if (prop["blueflagposition"].ToString()[0].ToString().Equals("1"))
            {
                string position = prop["blueflagposition"].ToString();
                string[] parts = position.Substring(1, position.Length - 1).Split(',');
                transform.position = new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), 0, float.Parse(parts[1], CultureInfo.InvariantCulture));
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    blueText.text = "Return";
                else
                    blueText.text = "Grab";
            }
            else if (prop["blueflagposition"].ToString()[0].ToString().Equals("2"))
            {
                // The base state clears the blue carrier as well.
                capturingPlayer = null;
                transform.position = startPosition;
                if ((PhotonNetwork.player.GetTeam()) == PunTeams.Team.blue)
                    blueText.text = "Defend";
                else
                    blueText.text = "Grab";
            }
        }
    }


}
