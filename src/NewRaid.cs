/*
 * Runs the raid screen: it builds a random city map of clickable houses, and each house click
 * starts a fight in a generated room and rolls that house's rewards from its type in advance.
 * Startup reads the language, counters and stock values from the SQL wrapper and from
 * Base64-encoded PlayerPrefs. GoRaid then snapshots bullets and meds, spawns zombies and squad
 * members, and switches to the fight camera. RunAway ends the fight and compares the snapshot with
 * what is left; it grants the rolled rewards only when no Enemy-tagged object remains, and writes
 * new survivors and guns to Raidpeople and Raidguns. Food, water, wood, stone and metal build up
 * in the total fields across raids and reach the Resources table only when GoHome runs, which also
 * stores bullets and meds back into PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Text;
using System.Collections.Generic;

public class NewRaid : MonoBehaviour {

    /// <summary>
    /// Scratch buffers for the Base64 round trip: Start decodes PlayerPrefs strings through
    /// decodedBytes, and GoHome encodes the bullet and med texts through bytesToEncode.
    /// </summary>
    private byte[] bytesToEncode;
    private byte[] decodedBytes;

    /// <summary>
    /// Kill counter loaded from the Progress row named Killed in Start and written back to that row
    /// at the end of every RunAway; this class itself only reads and stores it.
    /// </summary>
    public int killed;
    public int dead;
    /// <summary>
    /// Free sleeping places, decoded from PlayerPrefs in Start. A People house only rolls a new
    /// survivor while this is above zero, and RunAway lowers it by one for each survivor actually
    /// brought back.
    /// </summary>
    public int beds;
    /// <summary>
    /// Day number from PlayerPrefs; each zombie's health grows by 5 per day (see GoRaid).
    /// </summary>
    public int day;
    public Text raidtimetext;
    public Text bulletstext;
    public Text medstext;
    /// <summary>
    /// Working copies of the bullet and med counts during a fight. GoRaid copies the stock texts
    /// into them, and RunAway copies them back before working out losses, so their text must stay a
    /// plain integer for int.Parse.
    /// </summary>
    public Text raidbulletstext;
    public Text raidmedstext;
    private Vector3 SpawnPoint;
    public Text fbullets;
    public Text ffood;
    public Text fwater;
    public Text fwood;
    public Text fstone;
    public Text fmetal;
    public Text fmeds;
    public Text fguns;
    public Text fpeople;
    public Text lbullets;
    public Text lmeds;
    public Text lguns;
    public Text lpeople;
    public Text homebutton;
    public Text awaybutton;
    public Text resultstitle;
    public Text lostheader;
    public Text foundheader;
    public Text closebutton;
    public Text warningtext;
    public Text lostres;
    public Text foundres;
    /// <summary>
    /// Names to show as lost in the results. GoRaid clears it at the start of each raid and RunAway
    /// joins its entries with commas, so when read it holds only the current raid's deaths.
    /// </summary>
    public List <string> deadsurvs = new List <string>();
    private GameObject tempraidtile;
    private GameObject tempmebel;
    private GameObject Surv;
    private SpriteRenderer[] bodyparts;
    private GameObject[] raidtiles;
    private GameObject[] enemies;
    /// <summary>
    /// Fifteen house types drawn uniformly by index in Start. Each Unknown kind appears three times
    /// and each Guns or People kind once, so a house is an Unknown one with chance 9 in 15 and, for
    /// example, GunsR with chance 1 in 15.
    /// </summary>
    private string[] housetype = {"UnknownG", "UnknownY", "UnknownR", "UnknownG", "UnknownY", "UnknownR", "UnknownG", "UnknownY", "UnknownR", "GunsG", "GunsY", "GunsR", "PeopleG", "PeopleY", "PeopleR"};
    private string[] temp;
    private string[] names;
    private string[] guns;
    private string[] lvls;
    private string[] heads;
    /// <summary>
    /// Localized UI strings filled in Awake, indexed 0 to 10; RunAway builds result lines from
    /// indexes 6, 7 and 8, and GoRaid shows index 10 when raid time is used up.
    /// </summary>
    private string[] langdata = new string[11];
    /// <summary>
    /// Gun names a rewarded survivor or gun is drawn from with Random.Range(0, 13), which covers
    /// all thirteen entries; each name is matched against the cases in LoadPeople's switch to pick
    /// a fighter template.
    /// </summary>
    private string[] GunsArray = {"Makarov", "Glock", "Ingram", "DE", "AK47", "M16", "MP5", "Dragunov", "Remington", "M21", "Ithaca", "Winchester", "Mossberg"};
    /// <summary>
    /// Stock amounts from the Resources table, filled only by LoadRes; WriteRes adds the raid
    /// totals onto them, so they must be loaded right before each write.
    /// </summary>
    private int mainbullets;
    private int mainfood;
    private int mainwater;
    private int mainstone;
    private int mainwood;
    private int mainmetal;
    private int mainmeds;
    private int rowscount;
    private int mapid;
    private int houseid;
    private int mebelid;
    private int awardsurvskin;
    private int awardgunlvl;
    private int startbullets;
    private int startmeds;
    /// <summary>
    /// Rewards rolled in GoRaid when a house is entered. RunAway shows and grants them only if the
    /// room has no enemies left; otherwise they are not shown and the next GoRaid overwrites them.
    /// </summary>
    private int awardbullets;
    private int awardfood;
    private int awardwater;
    private int awardstone;
    private int awardwood;
    private int awardmetal;
    private int awardmeds;
    /// <summary>
    /// Resources gathered over every cleared raid since Start set them to zero; nothing here clears
    /// them after WriteRes, and they reach the database only through GoHome.
    /// </summary>
    private int totalfood;
    private int totalwater;
    private int totalwood;
    private int totalstone;
    private int totalmetal;
    /// <summary>
    /// Level derived in Start from the lifetime kill count; it lowers the bullet reward ceiling and
    /// sets the base level of rewarded guns.
    /// </summary>
    private int gamelvl;
    private float tempgamelvl;
    private string awardsurvname;
    private string awardgun;
    private string lang;

    public RectTransform content;

    public SQL sql;

    public GameObject raidtile;
    public GameObject zombie;

    public GameObject SRemington;
    public GameObject SAK47;
    public GameObject SDE;
    public GameObject SDragunov;
    public GameObject SGlock;
    public GameObject SIngram;
    public GameObject SIthaca;
    public GameObject SM16;
    public GameObject SM21;
    public GameObject SMakarov;
    public GameObject SMossberg;
    public GameObject SMP5;
    public GameObject SWinchester;

    public AudioSource click;
    public AudioSource door;

    /// <summary>
    /// House buttons on the map; Start gives every element a random type and moves the first seven
    /// into the layout of the chosen city.
    /// </summary>
    public GameObject[] houses;
    public GameObject[] mebeldown;
    public GameObject[] mebeltop;

    public Image mapimage;

    public Camera maincamera;
    /// <summary>
    /// GoRaid switches to the fight camera and RunAway switches back to the map camera; Start
    /// begins on the map camera.
    /// </summary>
    public Camera fightcamera;

    public SpriteRenderer floor;
    public SpriteRenderer wall;

    /// <summary>
    /// Results panel that RunAway shows after each fight and CloseRaidResults hides.
    /// </summary>
    public Canvas raidcomplete;
    public Canvas warningcanv;

    public Button goawaybutton;
    public Button gohomebutton;

	/// <summary>
	/// Picks the UI language before Start runs: the Settings value RU selects Russian labels and
	/// any other value selects English, then the labels are pushed into the text fields.
	/// </summary>
	void Awake () {
        lang = sql.Request("Settings", "Lang");
        if (lang == "RU")
        {
            langdata[0] = "Домой";
            langdata[1] = "Уйти";
            langdata[2] = "Итоги рейда";
            langdata[3] = "Закрыть";
            langdata[4] = "Потеряно";
            langdata[5] = "Найдено";
            langdata[6] = "Ур.";
            langdata[7] = "Люди";
            langdata[8] = "Оружие";
            langdata[9] = "Ресурсы:";
            langdata[10] = "У вас больше не осталось времени. Возвращайтесь домой";
        }
        else
        {
            langdata[0] = "Go Home";
            langdata[1] = "Go Away";
            langdata[2] = "Raid Results";
            langdata[3] = "Close";
            langdata[4] = "Lost";
            langdata[5] = "Found";
            langdata[6] = "Lvl";
            langdata[7] = "People";
            langdata[8] = "Guns";
            langdata[9] = "Resources:";
            langdata[10] = "You have no more time. Go home";
        }
        homebutton.text = langdata[0];
        awaybutton.text = langdata[1];
        resultstitle.text = langdata[2];
        lostheader.text = langdata[4];
        foundheader.text = langdata[5];
        closebutton.text = langdata[3];
        lostres.text = langdata[9];
        foundres.text = langdata[9];
        // The leave button stays inert until GoRaid starts a fight; the home button starts active.
        goawaybutton.enabled = false;
        gohomebutton.enabled = true;
    }	

    void Start () {
        // Keeps the device screen from dimming while the raid screen is open.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Reports this screen to Google Analytics through the tracker object found by the name
        // GAv4(Clone); that object has to exist in the scene, or the GetComponent call on a null
        // result throws.
        GameObject.Find("GAv4(Clone)").GetComponent<GoogleAnalyticsV4>().LogScreen ("Raid");
        maincamera.enabled = true;
        fightcamera.enabled = false;
        // Each PlayerPrefs value is Base64 text of a UTF-8 string. Raid time, bullets and meds go
        // straight into their labels, while beds and day are parsed as integers, so a decoded
        // value that is not a number makes int.Parse throw here.
        decodedBytes = Convert.FromBase64String(PlayerPrefs.GetString("raidtime"));
        raidtimetext.text = Encoding.UTF8.GetString(decodedBytes);
        decodedBytes = Convert.FromBase64String(PlayerPrefs.GetString("bullets"));
        bulletstext.text = Encoding.UTF8.GetString(decodedBytes);
        decodedBytes = Convert.FromBase64String(PlayerPrefs.GetString("meds"));
        medstext.text = Encoding.UTF8.GetString(decodedBytes);
        decodedBytes = Convert.FromBase64String(PlayerPrefs.GetString("beds"));
        beds = int.Parse(Encoding.UTF8.GetString(decodedBytes));
        decodedBytes = Convert.FromBase64String(PlayerPrefs.GetString("day"));
        day = int.Parse(Encoding.UTF8.GetString(decodedBytes));
        // Progress rows are read with two columns, and the value sits at index 1; Killed and Dead
        // seed the counters used by RunAway.
        temp = null;
        temp = sql.Query("SELECT * from Progress WHERE Name='Killed'", 2);
        killed = int.Parse(temp[1]);
        temp = null;
        temp = sql.Query("SELECT * from Progress WHERE Name='Dead'", 2);
        dead = int.Parse(temp[1]);
        // Award and total counters start at zero for this visit to the screen, so the totals
        // written by GoHome cover only raids made since the scene loaded.
        awardbullets = 0;
        awardfood = 0;
        awardmeds = 0;
        awardmetal = 0;
        awardwater = 0;
        awardwood = 0;
        awardstone = 0;
        totalfood = 0;
        totalmetal = 0;
        totalwater = 0;
        totalwood = 0;
        totalstone = 0;
        // Rebuilds the squad list from Raidpeople before any raid; ClearList first removes tiles
        // already in the scene.
        ClearList();
        LoadList();
        // Map numbers run from 1 to 10 because the integer Random.Range excludes its upper bound;
        // the same number picks both the city sprite and the house layout below.
        mapid = UnityEngine.Random.Range(1, 11);
        mapimage.sprite = Resources.Load <Sprite>("city"+mapid);
        // Each house button gets a random type, the sprite for that type and a click handler bound
        // to it.
        for(int i = 0; i < houses.Length; i++) {
            houseid = UnityEngine.Random.Range(0, 15);
            switch (housetype[houseid])
            {
                case "UnknownG":
                    houses[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("unknowng");
                    // Listeners added earlier at runtime are dropped first, so a click raises
                    // only the handler for the type drawn here.
                    houses[i].GetComponent<Button>().onClick.RemoveAllListeners();
                    AddListener(houses[i], "UnknownG");
                    break;
                case "UnknownY":
                    houses[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("unknowny");
                    houses[i].GetComponent<Button>().onClick.RemoveAllListeners();
                    AddListener(houses[i], "UnknownY");
                    break;
                case "UnknownR":
                    houses[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("unknownr");
                    houses[i].GetComponent<Button>().onClick.RemoveAllListeners();
                    AddListener(houses[i], "UnknownR");
                    break;
                case "GunsG":
                    houses[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("gunsg");
                    houses[i].GetComponent<Button>().onClick.RemoveAllListeners();
                    AddListener(houses[i], "GunsG");
                    break;
                case "GunsY":
                    houses[i].GetComponent<Image>().sprite = Resources.Load <Sprite>("gunsy");
                    houses[i].GetComponent<Button>().onClick.RemoveAllListeners();
                    AddListener(houses[i], "GunsY");
                    break;
                case "GunsR":
                    houses[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("gunsr");
                    houses[i].GetComponent<Button>().onClick.RemoveAllListeners();
                    AddListener(houses[i], "GunsR");
                    break;
                case "PeopleG":
                    houses[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("peopleg");
                    houses[i].GetComponent<Button>().onClick.RemoveAllListeners();
                    AddListener(houses[i], "PeopleG");
                    break;
                case "PeopleY":
                    houses[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("peopley");
                    houses[i].GetComponent<Button>().onClick.RemoveAllListeners();
                    AddListener(houses[i], "PeopleY");
                    break;
                case "PeopleR":
                    houses[i].GetComponent<Image>().sprite = Resources.Load<Sprite>("peopler");
                    houses[i].GetComponent<Button>().onClick.RemoveAllListeners();
                    AddListener(houses[i], "PeopleR");
                    break;
            }
        }
        // Moves the seven house buttons to spots chosen for the city sprite. houses needs at least
        // seven elements for these indexes, and any house beyond index 6 keeps its editor
        // position.
        switch (mapid)
        {
            case 1:
                houses[0].GetComponent<RectTransform>().localPosition = new Vector3(-162f, -75f, 0);
                houses[1].GetComponent<RectTransform>().localPosition = new Vector3(-15f, 130.5f, 0);
                houses[2].GetComponent<RectTransform>().localPosition = new Vector3(-25f, 42f, 0);
                houses[3].GetComponent<RectTransform>().localPosition = new Vector3(-16f, -60f, 0);
                houses[4].GetComponent<RectTransform>().localPosition = new Vector3(129f, -5f, 0);
                houses[5].GetComponent<RectTransform>().localPosition = new Vector3(155f, -152f, 0);
                houses[6].GetComponent<RectTransform>().localPosition = new Vector3(295f, -38f, 0);
                break;
            case 2:
                houses[0].GetComponent<RectTransform>().localPosition = new Vector3(-159.5f, -49.5f, 0);
                houses[1].GetComponent<RectTransform>().localPosition = new Vector3(-128f, -130f, 0);
                houses[2].GetComponent<RectTransform>().localPosition = new Vector3(23f, 103f, 0);
                houses[3].GetComponent<RectTransform>().localPosition = new Vector3(21f, -130f, 0);
                houses[4].GetComponent<RectTransform>().localPosition = new Vector3(166f, 78f, 0);
                houses[5].GetComponent<RectTransform>().localPosition = new Vector3(204f, -63f, 0);
                houses[6].GetComponent<RectTransform>().localPosition = new Vector3(290f, 77f, 0);
                break;
            case 3:
                houses[0].GetComponent<RectTransform>().localPosition = new Vector3(-65f, 103f, 0);
                houses[1].GetComponent<RectTransform>().localPosition = new Vector3(-71f, 12f, 0);
                houses[2].GetComponent<RectTransform>().localPosition = new Vector3(65f, 88f, 0);
                houses[3].GetComponent<RectTransform>().localPosition = new Vector3(54f, 11f, 0);
                houses[4].GetComponent<RectTransform>().localPosition = new Vector3(81f, -112f, 0);
                houses[5].GetComponent<RectTransform>().localPosition = new Vector3(177f, -104f, 0);
                houses[6].GetComponent<RectTransform>().localPosition = new Vector3(294f, -89f, 0);
                break;
            case 4:
                houses[0].GetComponent<RectTransform>().localPosition = new Vector3(-149f, 54f, 0);
                houses[1].GetComponent<RectTransform>().localPosition = new Vector3(-149f, -43f, 0);
                houses[2].GetComponent<RectTransform>().localPosition = new Vector3(-149f, -130f, 0);
                houses[3].GetComponent<RectTransform>().localPosition = new Vector3(103f, 37f, 0);
                houses[4].GetComponent<RectTransform>().localPosition = new Vector3(233f, 69f, 0);
                houses[5].GetComponent<RectTransform>().localPosition = new Vector3(233f, -15f, 0);
                houses[6].GetComponent<RectTransform>().localPosition = new Vector3(228f, -108f, 0);
                break;
            case 5:
                houses[0].GetComponent<RectTransform>().localPosition = new Vector3(-160f, -118f, 0);
                houses[1].GetComponent<RectTransform>().localPosition = new Vector3(-78f, -5f, 0);
                houses[2].GetComponent<RectTransform>().localPosition = new Vector3(-37f, -132f, 0);
                houses[3].GetComponent<RectTransform>().localPosition = new Vector3(51f, -132f, 0);
                houses[4].GetComponent<RectTransform>().localPosition = new Vector3(176f, -25f, 0);
                houses[5].GetComponent<RectTransform>().localPosition = new Vector3(176f, -118f, 0);
                houses[6].GetComponent<RectTransform>().localPosition = new Vector3(295f, -5f, 0);
                break;
            case 6:
                houses[0].GetComponent<RectTransform>().localPosition = new Vector3(-149f, 140f, 0);
                houses[1].GetComponent<RectTransform>().localPosition = new Vector3(-27f, 123f, 0);
                houses[2].GetComponent<RectTransform>().localPosition = new Vector3(-138f, 53f, 0);
                houses[3].GetComponent<RectTransform>().localPosition = new Vector3(-13f, 36f, 0);
                houses[4].GetComponent<RectTransform>().localPosition = new Vector3(-13f, -36f, 0);
                houses[5].GetComponent<RectTransform>().localPosition = new Vector3(-155f, -115f, 0);
                houses[6].GetComponent<RectTransform>().localPosition = new Vector3(-26f, -125f, 0);
                break;
            case 7:
                houses[0].GetComponent<RectTransform>().localPosition = new Vector3(-123f, 76f, 0);
                houses[1].GetComponent<RectTransform>().localPosition = new Vector3(2f, 77f, 0);
                houses[2].GetComponent<RectTransform>().localPosition = new Vector3(98f, 86f, 0);
                houses[3].GetComponent<RectTransform>().localPosition = new Vector3(221f, 86f, 0);
                houses[4].GetComponent<RectTransform>().localPosition = new Vector3(2f, -74f, 0);
                houses[5].GetComponent<RectTransform>().localPosition = new Vector3(115f, -55f, 0);
                houses[6].GetComponent<RectTransform>().localPosition = new Vector3(227f, -55f, 0);
                break;
            case 8:
                houses[0].GetComponent<RectTransform>().localPosition = new Vector3(-121f, -18f, 0);
                houses[1].GetComponent<RectTransform>().localPosition = new Vector3(-14f, -130f, 0);
                houses[2].GetComponent<RectTransform>().localPosition = new Vector3(88f, -30f, 0);
                houses[3].GetComponent<RectTransform>().localPosition = new Vector3(150f, 100f, 0);
                houses[4].GetComponent<RectTransform>().localPosition = new Vector3(142f, -130f, 0);
                houses[5].GetComponent<RectTransform>().localPosition = new Vector3(267f, 86f, 0);
                houses[6].GetComponent<RectTransform>().localPosition = new Vector3(234f, -48f, 0);
                break;
            case 9:
                houses[0].GetComponent<RectTransform>().localPosition = new Vector3(-150f, 105f, 0);
                houses[1].GetComponent<RectTransform>().localPosition = new Vector3(-36f, 105f, 0);
                houses[2].GetComponent<RectTransform>().localPosition = new Vector3(71f, 122f, 0);
                houses[3].GetComponent<RectTransform>().localPosition = new Vector3(180f, 105f, 0);
                houses[4].GetComponent<RectTransform>().localPosition = new Vector3(296f, 105f, 0);
                houses[5].GetComponent<RectTransform>().localPosition = new Vector3(-2f, -106f, 0);
                houses[6].GetComponent<RectTransform>().localPosition = new Vector3(148f, -106f, 0);
                break;
            case 10:
                houses[0].GetComponent<RectTransform>().localPosition = new Vector3(-48f, 89f, 0);
                houses[1].GetComponent<RectTransform>().localPosition = new Vector3(-67f, -30f, 0);
                houses[2].GetComponent<RectTransform>().localPosition = new Vector3(76f, 83f, 0);
                houses[3].GetComponent<RectTransform>().localPosition = new Vector3(76f, 11f, 0);
                houses[4].GetComponent<RectTransform>().localPosition = new Vector3(76f, -62f, 0);
                houses[5].GetComponent<RectTransform>().localPosition = new Vector3(218f, 75f, 0);
                houses[6].GetComponent<RectTransform>().localPosition = new Vector3(200f, -53f, 0);
                break;
        }
        // The game level comes from log base 2 of the lifetime Totalkilled count. Example: 1000
        // kills gives about 9.97, floored to 9, minus 5, so level 4; 256 kills gives exactly 8, so
        // level 3.
        tempgamelvl = Mathf.Log(int.Parse(sql.Query("SELECT * FROM Progress WHERE Name='Totalkilled'", 2)[1]),2);
        // At or below 128 kills the log is at most 7 and the level stays 1. Zero kills gives
        // negative infinity from Mathf.Log, which also lands here. Just above 128 the formula
        // gives 2, so levels go 1, 2, 3 without a gap.
        if (tempgamelvl > 7f){
            gamelvl = (Mathf.FloorToInt(tempgamelvl) - 5);
        }
        else{
            gamelvl = 1;
        }   
    }

    /// <summary>
    /// Destroys every list tile tagged Raidtile and resets the list's bottom offset. Destroy takes
    /// effect at the end of the frame, so tiles removed here can still be found by tag until then.
    /// </summary>
    public void ClearList()
    {
        raidtiles = GameObject.FindGameObjectsWithTag("Raidtile");
        for (int i = 0; i < raidtiles.Length; i++)
        {
            Destroy(raidtiles[i]);
        }
        content.offsetMin = new Vector2(0, 0);
    }

    /// <summary>
    /// Fills the scrolling squad list with one 80-unit tile per Raidpeople row. Names, guns, levels
    /// and skins come from four separate column queries, so they must return rows in the same order
    /// for each tile's fields to belong to one person.
    /// </summary>
    public void LoadList()
    {
        // Content height is 80 times the row count; for example, 3 people make a list 240 units
        // tall.
        rowscount = int.Parse(sql.Query("SELECT COUNT(*) FROM Raidpeople", 1)[0]);
        content.offsetMax = new Vector2(0, 80 * rowscount);
        content.offsetMin = new Vector2(0, 0);
        names = null;
        names = sql.MassQuery("SELECT Name from Raidpeople", 100);
        guns = null;
        guns = sql.MassQuery("SELECT Gun from Raidpeople", 100);
        lvls = null;
        lvls = sql.MassQuery("SELECT Lvl from Raidpeople", 100);
        heads = null;
        heads = sql.MassQuery("SELECT Skin from Raidpeople", 100);
        // The loop ends at the first null name or at the end of the array, whichever comes first.
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] != null)
            {
                tempraidtile = Instantiate(raidtile, raidtile.transform.position, raidtile.transform.rotation);
                tempraidtile.GetComponent<SurvsMenu>().survname.text = names[i];
                tempraidtile.GetComponent<SurvsMenu>().gunlvl.text = lvls[i];
                tempraidtile.GetComponent<SurvsMenu>().gun.text = guns[i];
                // The skin value names a folder under Characters/People, and the head icon is
                // loaded from that folder's Head sprite.
                tempraidtile.GetComponent<SurvsMenu>().headicon.sprite = Resources.Load<Sprite>("Characters/People/" + heads[i] + "/Head");
                // After parenting, scale is reset to 1 and each tile sits 80 units below the
                // previous one (tile i at y = -80 * i), which matches the content height set
                // above.
                tempraidtile.transform.parent = content.transform;
                tempraidtile.transform.localScale = new Vector3(1, 1, 1);
                tempraidtile.transform.localPosition = new Vector3(-30, -80 * i, 0);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Reads the single Resources row as seven columns in the order bullets, food, water, wood,
    /// stone, metal, meds; each must parse as an integer.
    /// </summary>
    public void LoadRes()
    {
        temp = null;
        temp = sql.Query("SELECT * from Resources", 7);
        mainbullets = int.Parse(temp[0]);
        mainfood = int.Parse(temp[1]);
        mainwater = int.Parse(temp[2]);
        mainwood = int.Parse(temp[3]);
        mainstone = int.Parse(temp[4]);
        mainmetal = int.Parse(temp[5]);
        mainmeds = int.Parse(temp[6]);
    }

    /// <summary>
    /// Writes stock plus raid totals for food, water, wood, stone and metal. Bullets and meds are
    /// not written here, because GoHome stores them in PlayerPrefs. The statement has no WHERE
    /// clause, so it sets these columns on every row of Resources.
    /// </summary>
    public void WriteRes()
    {
        sql.NonQuery("UPDATE Resources set Food='" + (mainfood + totalfood) + "', Water='" + (mainwater + totalwater) + "', Wood='" + (mainwood + totalwood) + "', Stone='" + (mainstone + totalstone) + "', Metal='" + (mainmetal + totalmetal) + "'");
    }

    /// <summary>
    /// Ends the raid screen. If any squad member is left, stock is reloaded and raid totals added
    /// (LoadRes must run before WriteRes), and the current bullet and med labels are saved back to
    /// PlayerPrefs as Base64; with an empty squad, none of this is saved. Either way, one of two
    /// scenes then loads.
    /// </summary>
    public void GoHome()
    {
        gohomebutton.enabled = false;
        // COUNT(*) comes back as text, so the check compares against the string 0.
        if (sql.Query("SELECT COUNT(*) FROM Raidpeople", 1)[0] != "0")
        {
            LoadRes();
            WriteRes();
            bytesToEncode = Encoding.UTF8.GetBytes(bulletstext.text);
            PlayerPrefs.SetString("bullets", Convert.ToBase64String(bytesToEncode));
            bytesToEncode = Encoding.UTF8.GetBytes(medstext.text);
            PlayerPrefs.SetString("meds", Convert.ToBase64String(bytesToEncode));
        }
        // Random.Range(0, 2) returns 0 or 1, so scene 7 and scene 3 each load half the time.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            SceneManager.LoadScene(7);
        }
        else
        {
            SceneManager.LoadScene(3);
        }
    }

    /// <summary>
    /// Ends the current fight, either after clearing the room or by fleeing. The number of
    /// Enemy-tagged objects decides the path: zero means the rolled rewards are granted and saved,
    /// and any other number means nothing is found. Both paths fill the lost and found panels, save
    /// the kill count, tear down the room and rebuild the squad list.
    /// </summary>
    public void RunAway()
    {
        goawaybutton.enabled = false;
        click.Play();
        // RoomCheck is switched off, both its flag and the component, undoing what GoRaid switched
        // on.
        gameObject.GetComponent <RoomCheck>().checkon = false;
        gameObject.GetComponent<RoomCheck>().enabled = false;
        enemies = GameObject.FindGameObjectsWithTag("Enemy");
        // An empty result marks a cleared room; the rewards rolled in GoRaid are granted only on
        // this path.
        if (enemies.Length == 0)
        {
            // Raid counts become the stock again before losses are computed. Example: 40 bullets
            // at the start and 25 left gives 15 lost; a reward of 8 then shows 33 in stock.
            bulletstext.text = raidbulletstext.text;
            medstext.text = raidmedstext.text;
            lbullets.text = (startbullets - int.Parse(bulletstext.text)).ToString();
            lmeds.text = (startmeds - int.Parse(medstext.text)).ToString();
            fbullets.text = awardbullets.ToString();
            fmeds.text = awardmeds.ToString();
            fwater.text = awardwater.ToString();
            ffood.text = awardfood.ToString();
            fwood.text = awardwood.ToString();
            fstone.text = awardstone.ToString();
            fmetal.text = awardmetal.ToString();
            // Rewards for bullets and meds are added straight to the labels, which GoHome later
            // saves; the other resources go into the totals below.
            bulletstext.text = (int.Parse(bulletstext.text)+ awardbullets).ToString();
            medstext.text = (int.Parse(medstext.text)+ awardmeds).ToString();
            fguns.text = langdata[8]+": ---";
            // A rolled survivor always comes with a gun, so this branch stores both: the survivor
            // row in Raidpeople and the gun in Raidguns with the survivor as owner. It also uses
            // up one bed.
            if (awardsurvname != null)
            {
                fpeople.text = langdata[7] + ": " + awardsurvname;
                fguns.text = langdata[8]+": " + awardgun + " "+langdata[6]+" " + awardgunlvl;
                sql.NonQuery("INSERT INTO Raidpeople (Name,Gun,Lvl,Skin) values ('" + SqlText(awardsurvname) + "', '" + SqlText(awardgun) + "', '" + awardgunlvl + "', '" + awardsurvskin + "')");
                sql.NonQuery("INSERT INTO Raidguns (Gun,Lvl,Owner) values ('" + SqlText(awardgun) + "', '" + awardgunlvl + "', '" + SqlText(awardsurvname) + "')");
                beds -= 1;
            }
            else
            {
                // With no survivor, a Guns house still yields a gun, stored in Raidguns with owner
                // 0; Unknown houses, and People houses with no free bed, leave awardgun null and
                // show the dash.
                if (awardgun != null)
                {
                    fguns.text = langdata[8] +": "+ awardgun + " "+langdata[6]+" " + awardgunlvl;
                    sql.NonQuery("INSERT INTO Raidguns (Gun,Lvl,Owner) values ('" + SqlText(awardgun) + "', '" + awardgunlvl + "', '0')");
                }
                fpeople.text = langdata[7] + ": ---";
            }
            // Lost people are listed as "People: A, B, C", with the first name written directly
            // and each later one after a comma.
            if (deadsurvs.Count != 0)
            {
                lpeople.text = langdata[7] + ": " +deadsurvs[0];
                for (int i = 1; i < deadsurvs.Count; i++)
                {
                    lpeople.text = lpeople.text + ", " + deadsurvs[i];
                }
            }
            else
            {
                lpeople.text = langdata[7] + ": ---";
            }
            // Only the cleared path adds to the totals, so fleeing keeps nothing from this house.
            totalfood += awardfood;
            totalmetal += awardmetal;
            totalwater += awardwater;
            totalwood += awardwood;
            totalstone += awardstone;
        }
        else
        {
            // Fleeing with no one left in Raidpeople loses everything carried: the stock labels
            // drop to 0 and the full starting amounts are shown as lost.
            if (sql.Query("SELECT COUNT(*) FROM Raidpeople", 1)[0] == "0")
            {
                bulletstext.text = "0";
                medstext.text = "0";
                lbullets.text = startbullets.ToString();
                lmeds.text = startmeds.ToString();
            }
            else
            {
                // Fleeing with survivors keeps what is left of the raid counts, as on the cleared
                // path, but every found field reads zero.
                bulletstext.text = raidbulletstext.text;
                medstext.text = raidmedstext.text;
                lbullets.text = (startbullets - int.Parse(bulletstext.text)).ToString();
                lmeds.text = (startmeds - int.Parse(medstext.text)).ToString();
            }
            fbullets.text = "0";
            fmeds.text = "0";
            fwater.text = "0";
            ffood.text = "0";
            fwood.text = "0";
            fstone.text = "0";
            fmetal.text = "0";
            fpeople.text = langdata[7] + ": ---";
            fguns.text = langdata[8] + ": ---";
            if (deadsurvs.Count != 0)
            {
                lpeople.text = langdata[7] + ": " + deadsurvs[0];
                for (int i = 1; i < deadsurvs.Count; i++)
                {
                    lpeople.text = lpeople.text + ", " + deadsurvs[i];
                }
            }
            else
            {
                lpeople.text = langdata[7] + ": ---";
            }
        }
        // With the squad gone, every gun in Raidguns is listed as lost, for example "Guns: AK47
        // Lvl 3, Glock Lvl 1" in English, and the table is then emptied. This check runs after a
        // survivor may have been inserted above, so a new recruit keeps the guns.
        if (sql.Query("SELECT COUNT(*) FROM Raidpeople", 1)[0] == "0")
        {
            guns = null;
            guns = sql.MassQuery("SELECT Gun from Raidguns", 100);
            lvls = null;
            lvls = sql.MassQuery("SELECT Lvl from Raidguns", 100);
            lguns.text = langdata[8] + ": ---";
            for (int i = 0; i < guns.Length; i++)
            {
                if (guns[i] != null)
                {
                    if (i == 0)
                    {
                        lguns.text = langdata[8] + ": " + guns[i] + " "+langdata[6]+" " + lvls[i];
                    }
                    else
                    {
                        lguns.text = lguns.text + ", " + guns[i] + " "+langdata[6]+" " + lvls[i];
                    }
                }
                else
                {
                    break;
                }
            }
            // Emptying Raidguns right after listing it makes the lost-guns line match exactly the
            // rows removed.
            sql.NonQuery("DELETE FROM Raidguns");
        }
        else
        {
            lguns.text = langdata[8] + ": ---";
        }
        raidcomplete.enabled = true;
        // Saves the kill counter to its Progress row.
        sql.NonQuery("UPDATE Progress set Value='" + killed + "' WHERE Name='Killed'");
        // Teardown order: room objects go first, then the squad list is rebuilt from Raidpeople,
        // and then the map camera returns.
        ClearRoom();
        ClearList();
        LoadList();
        maincamera.enabled = true;
        fightcamera.enabled = false;
    }

    /// <summary>
    /// Starts a fight in the clicked house when raid time is left. It builds the room, snapshots
    /// bullets and meds for loss counting, clears the previous raid's deaths and rewards, rolls
    /// zombies and rewards by house type, and spawns the squad. It then switches cameras, spends
    /// one unit of raid time and retires the house button.
    /// </summary>
    public void GoRaid(string htype, GameObject thisbutton)
    {
        // Raid time is compared as text, so only the exact string 0 blocks a raid.
        if (raidtimetext.text != "0")
        {
            door.Play();
            gameObject.GetComponent<RoomCheck>().enabled = true;
            gameObject.GetComponent<RoomCheck>().checkon = true;
            GenerateRoom();
            // The snapshot is taken before any fighting; RunAway subtracts the remaining raid
            // counts from these values.
            startbullets = int.Parse(bulletstext.text);
            startmeds = int.Parse(medstext.text);
            raidbulletstext.text = bulletstext.text;
            raidmedstext.text = medstext.text;
            // Reset so that RunAway sees only this raid's dead, and so that a null award name or
            // gun means nothing was found.
            deadsurvs.Clear();
            awardsurvname = null;
            awardgun = null;
            // The suffixes G, Y and R set the scale: 5–9, 15–29 or 30–39 zombies, bullet caps of
            // 19, 29 or 39 minus the game level, and matching wood, stone and metal bands. Unknown
            // houses spawn zombies with 50 + 5 × day health, while People and Guns houses use 70 +
            // 5 × day; on day 4 that gives 70 and 90.
            switch (htype)
            {
                case "UnknownG":
                    // Integer Random.Range excludes the upper bound, so Range(5, 10) spawns 5 to 9
                    // zombies.
                    this.Spawn(UnityEngine.Random.Range(5, 10), 50 + day * 5);
                    // At game level 4 this gives 0 to 15 bullets.
                    awardbullets =UnityEngine.Random.Range(0, 20 - gamelvl);
                    awardfood = UnityEngine.Random.Range(0, 3);
                    awardwater = UnityEngine.Random.Range(0, 3);
                    awardwood = UnityEngine.Random.Range(4, 10);
                    awardstone = UnityEngine.Random.Range(4, 10);
                    awardmetal = UnityEngine.Random.Range(4, 10);
                    awardmeds = UnityEngine.Random.Range(0, 2);
                    break;
                case "UnknownY":
                    this.Spawn(UnityEngine.Random.Range(15, 30), 50 + day * 5);
                    awardbullets = UnityEngine.Random.Range(0, 30 - gamelvl);
                    awardfood = UnityEngine.Random.Range(0, 4);
                    awardwater = UnityEngine.Random.Range(0, 4);
                    awardwood = UnityEngine.Random.Range(8, 15);
                    awardstone = UnityEngine.Random.Range(8, 15);
                    awardmetal = UnityEngine.Random.Range(8, 15);
                    awardmeds = UnityEngine.Random.Range(0, 2);
                    break;
                case "UnknownR":
                    this.Spawn(UnityEngine.Random.Range(30, 40), 50 + day * 5);
                    awardbullets = UnityEngine.Random.Range(0, 40 - gamelvl);
                    awardfood = UnityEngine.Random.Range(0, 8);
                    awardwater = UnityEngine.Random.Range(0, 8);
                    awardwood = UnityEngine.Random.Range(12, 25);
                    awardstone = UnityEngine.Random.Range(12, 25);
                    awardmetal = UnityEngine.Random.Range(12, 25);
                    awardmeds = UnityEngine.Random.Range(0, 2);
                    break;
                case "PeopleG":
                    this.Spawn(UnityEngine.Random.Range(5, 10), 70 + day * 5);
                    awardbullets = UnityEngine.Random.Range(0, 20 - gamelvl);
                    awardfood = UnityEngine.Random.Range(0, 3);
                    awardwater = UnityEngine.Random.Range(0, 3);
                    awardwood = UnityEngine.Random.Range(4, 10);
                    awardstone = UnityEngine.Random.Range(4, 10);
                    awardmetal = UnityEngine.Random.Range(4, 10);
                    awardmeds = UnityEngine.Random.Range(0, 2);
                    // A survivor is offered only while a bed is free; the bed is taken in RunAway,
                    // and only if the room is cleared.
                    if (beds > 0)
                    {
                        awardsurvname = GameObject.Find("Main Camera").GetComponent<Names>().NamesArray[UnityEngine.Random.Range(0, 1218)];
                        // Redraws from the Names list on the Main Camera object until the name is
                        // in neither the People nor the Raidpeople table. LoadPeople looks squad
                        // members up by name, so distinct names keep those lookups to one person
                        // each. The loop only ends once an unused name turns up.
                        while (sql.Query("SELECT COUNT(*) FROM People WHERE Name='" + SqlText(awardsurvname) + "'", 1)[0] != "0" || sql.Query("SELECT COUNT(*) FROM Raidpeople WHERE Name='" + SqlText(awardsurvname) + "'", 1)[0] != "0")
                        {
                            awardsurvname = GameObject.Find("Main Camera").GetComponent<Names>().NamesArray[UnityEngine.Random.Range(0, 1218)];
                        }
                        // Skin 1 to 50 names the sprite folder used for the recruit's body parts
                        // and list icon.
                        awardsurvskin = UnityEngine.Random.Range(1, 51);
                        awardgun = GunsArray[UnityEngine.Random.Range(0, 13)];
                        // Gun level is the game level plus 0, 1 or 2; at level 4 it is 4 to 6.
                        awardgunlvl = UnityEngine.Random.Range(gamelvl, gamelvl + 3);
                    }
                    break;
                case "PeopleY":
                    this.Spawn(UnityEngine.Random.Range(15, 30), 70 + day * 5);
                    awardbullets = UnityEngine.Random.Range(0, 30 - gamelvl);
                    awardfood = UnityEngine.Random.Range(0, 4);
                    awardwater = UnityEngine.Random.Range(0, 4);
                    awardwood = UnityEngine.Random.Range(8, 15);
                    awardstone = UnityEngine.Random.Range(8, 15);
                    awardmetal = UnityEngine.Random.Range(8, 15);
                    awardmeds = UnityEngine.Random.Range(0, 2);
                    if (beds > 0)
                    {
                        awardsurvname = GameObject.Find("Main Camera").GetComponent<Names>().NamesArray[UnityEngine.Random.Range(0, 1218)];
                        while (sql.Query("SELECT COUNT(*) FROM People WHERE Name='" + SqlText(awardsurvname) + "'", 1)[0] != "0" || sql.Query("SELECT COUNT(*) FROM Raidpeople WHERE Name='" + SqlText(awardsurvname) + "'", 1)[0] != "0")
                        {
                            awardsurvname = GameObject.Find("Main Camera").GetComponent<Names>().NamesArray[UnityEngine.Random.Range(0, 1218)];
                        }
                        awardsurvskin = UnityEngine.Random.Range(1, 51);
                        awardgun = GunsArray[UnityEngine.Random.Range(0, 13)];
                        awardgunlvl = UnityEngine.Random.Range(gamelvl, gamelvl + 3);
                    }
                    break;
                case "PeopleR":
                    this.Spawn(UnityEngine.Random.Range(30, 40), 70 + day * 5);
                    awardbullets = UnityEngine.Random.Range(0, 40 - gamelvl);
                    awardfood = UnityEngine.Random.Range(0, 8);
                    awardwater = UnityEngine.Random.Range(0, 8);
                    awardwood = UnityEngine.Random.Range(12, 25);
                    awardstone = UnityEngine.Random.Range(12, 25);
                    awardmetal = UnityEngine.Random.Range(12, 25);
                    awardmeds = UnityEngine.Random.Range(0, 2);
                    if (beds > 0)
                    {
                        awardsurvname = GameObject.Find("Main Camera").GetComponent<Names>().NamesArray[UnityEngine.Random.Range(0, 1218)];
                        while (sql.Query("SELECT COUNT(*) FROM People WHERE Name='" + SqlText(awardsurvname) + "'", 1)[0] != "0" || sql.Query("SELECT COUNT(*) FROM Raidpeople WHERE Name='" + SqlText(awardsurvname) + "'", 1)[0] != "0")
                        {
                            awardsurvname = GameObject.Find("Main Camera").GetComponent<Names>().NamesArray[UnityEngine.Random.Range(0, 1218)];
                        }
                        awardsurvskin = UnityEngine.Random.Range(1, 51);
                        awardgun = GunsArray[UnityEngine.Random.Range(0, 13)];
                        awardgunlvl = UnityEngine.Random.Range(gamelvl, gamelvl + 3);
                    }
                    break;
                // Guns houses always give a gun but never a survivor, and they need no free bed.
                case "GunsG":
                    this.Spawn(UnityEngine.Random.Range(5, 10), 70 + day * 5);
                    awardbullets = UnityEngine.Random.Range(0, 20 - gamelvl);
                    awardfood = UnityEngine.Random.Range(0, 3);
                    awardwater = UnityEngine.Random.Range(0, 3);
                    awardwood = UnityEngine.Random.Range(4, 10);
                    awardstone = UnityEngine.Random.Range(4, 10);
                    awardmetal = UnityEngine.Random.Range(4, 10);
                    awardmeds = UnityEngine.Random.Range(0, 2);
                    awardgun = GunsArray[UnityEngine.Random.Range(0, 13)];
                    awardgunlvl = UnityEngine.Random.Range(gamelvl, gamelvl + 3);
                    break;
                case "GunsY":
                    this.Spawn(UnityEngine.Random.Range(15, 30), 70 + day * 5);
                    awardbullets = UnityEngine.Random.Range(0, 30 - gamelvl);
                    awardfood = UnityEngine.Random.Range(0, 4);
                    awardwater = UnityEngine.Random.Range(0, 4);
                    awardwood = UnityEngine.Random.Range(8, 15);
                    awardstone = UnityEngine.Random.Range(8, 15);
                    awardmetal = UnityEngine.Random.Range(8, 15);
                    awardmeds = UnityEngine.Random.Range(0, 2);
                    awardgun = GunsArray[UnityEngine.Random.Range(0, 13)];
                    awardgunlvl = UnityEngine.Random.Range(gamelvl, gamelvl + 3);
                    break;
                case "GunsR":
                    this.Spawn(UnityEngine.Random.Range(30, 40), 70 + day * 5);
                    awardbullets = UnityEngine.Random.Range(0, 40 - gamelvl);
                    awardfood = UnityEngine.Random.Range(0, 8);
                    awardwater = UnityEngine.Random.Range(0, 8);
                    awardwood = UnityEngine.Random.Range(12, 25);
                    awardstone = UnityEngine.Random.Range(12, 25);
                    awardmetal = UnityEngine.Random.Range(12, 25);
                    awardmeds = UnityEngine.Random.Range(0, 2);
                    awardgun = GunsArray[UnityEngine.Random.Range(0, 13)];
                    awardgunlvl = UnityEngine.Random.Range(gamelvl, gamelvl + 3);
                    break;
            }
            // The squad is respawned after the room and zombies exist, replacing any survivor
            // objects already in the scene.
            ReloadPeople();
            goawaybutton.enabled = true;
            maincamera.enabled = false;
            fightcamera.enabled = true;
            // One unit of raid time is spent per house entered; for example, 3 becomes 2, and once
            // it reads 0 the next click shows the warning.
            raidtimetext.text = (int.Parse(raidtimetext.text) - 1).ToString();
            // The house is marked with a red cross sprite and its button disabled, so each house
            // can be raided only once per map.
            thisbutton.GetComponent<Image>().sprite = Resources.Load<Sprite>("redcross");
            thisbutton.GetComponent<Button>().enabled = false;
        }
        else
        {
            // Out of time: only a warning is shown, and no state changes.
            click.Play();
            warningtext.text = langdata[10];
            warningcanv.enabled = true;
        }
    }

    /// <summary>
    /// Binds a house button to GoRaid with its own type and object. The lambda captures this
    /// method's parameters, so each button keeps its own pair; capturing Start's for-loop variable
    /// directly would leave every handler sharing one index.
    /// </summary>
    public void AddListener(GameObject tempGO, string temptype)
    {
        tempGO.GetComponent<Button>().onClick.AddListener(() => { GoRaid(temptype, tempGO); });
    }

    /// <summary>
    /// Doubles each single quote so a value can sit inside a quoted SQL string literal; for
    /// example, it's becomes it''s. null passes through as null, which string concatenation then
    /// writes as nothing.
    /// </summary>
    private string SqlText(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Gives the fight room a random floor (1–4) and wall (1–6) sprite, then fills seven furniture
    /// slots, each with a 50% chance. Four floor-level slots draw from the first 19 mebeldown
    /// prefabs and three upper slots from the first 7 mebeltop prefabs. Each piece keeps its
    /// prefab's height, depth and rotation and gets a random x inside its slot's band.
    /// </summary>
    public void GenerateRoom()
    {
        floor.sprite = Resources.Load<Sprite>("Home/floor" + UnityEngine.Random.Range (1, 5));
        wall.sprite = Resources.Load<Sprite>("Home/wall" + UnityEngine.Random.Range(1, 7));
        // Lower slots span x 2180–2229, 2240–2289, 2300–2339 and 2350–2389; mebeldown needs at
        // least 19 entries for Range(0, 19).
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            mebelid = UnityEngine.Random.Range(0, 19);
            tempmebel = Instantiate(mebeldown[mebelid], new Vector3(UnityEngine.Random.Range(2180, 2230), mebeldown[mebelid].transform.position.y, mebeldown[mebelid].transform.position.z), mebeldown[mebelid].transform.rotation);
        }
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            mebelid = UnityEngine.Random.Range(0, 19);
            tempmebel = Instantiate(mebeldown[mebelid], new Vector3(UnityEngine.Random.Range(2240, 2290), mebeldown[mebelid].transform.position.y, mebeldown[mebelid].transform.position.z), mebeldown[mebelid].transform.rotation);
        }
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            mebelid = UnityEngine.Random.Range(0, 19);
            tempmebel = Instantiate(mebeldown[mebelid], new Vector3(UnityEngine.Random.Range(2300, 2340), mebeldown[mebelid].transform.position.y, mebeldown[mebelid].transform.position.z), mebeldown[mebelid].transform.rotation);
        }
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            mebelid = UnityEngine.Random.Range(0, 19);
            tempmebel = Instantiate(mebeldown[mebelid], new Vector3(UnityEngine.Random.Range(2350, 2390), mebeldown[mebelid].transform.position.y, mebeldown[mebelid].transform.position.z), mebeldown[mebelid].transform.rotation);
        }
        // Upper slots sit in the gaps, at x 2230–2239, 2290–2299 and 2340–2349; mebeltop needs at
        // least 7 entries.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            mebelid = UnityEngine.Random.Range(0, 7);
            tempmebel = Instantiate(mebeltop[mebelid], new Vector3(UnityEngine.Random.Range(2230, 2240), mebeltop[mebelid].transform.position.y, mebeltop[mebelid].transform.position.z), mebeltop[mebelid].transform.rotation);
        }
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            mebelid = UnityEngine.Random.Range(0, 7);
            tempmebel = Instantiate(mebeltop[mebelid], new Vector3(UnityEngine.Random.Range(2290, 2300), mebeltop[mebelid].transform.position.y, mebeltop[mebelid].transform.position.z), mebeltop[mebelid].transform.rotation);
        }
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            mebelid = UnityEngine.Random.Range(0, 7);
            tempmebel = Instantiate(mebeltop[mebelid], new Vector3(UnityEngine.Random.Range(2340, 2350), mebeltop[mebelid].transform.position.y, mebeltop[mebelid].transform.position.z), mebeltop[mebelid].transform.rotation);
        }
    }

    /// <summary>
    /// Removes what a fight left behind, found by tag: furniture (Mebel), squad members (Surv),
    /// zombies (Enemy) and blood (Blood). Spawned objects must carry these tags to be cleaned up.
    /// </summary>
    public void ClearRoom()
    {
        GameObject[] mebels = GameObject.FindGameObjectsWithTag("Mebel");
        for (int i = 0; i < mebels.Length; i++)
        {
            Destroy(mebels[i]);
        }
        GameObject[] Survs = GameObject.FindGameObjectsWithTag("Surv");
        for (int i = 0; i < Survs.Length; i++)
        {
            Destroy(Survs[i]);
        }
        GameObject[] Enemys = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < Enemys.Length; i++)
        {
            Destroy(Enemys[i]);
        }
        GameObject[] Bloods = GameObject.FindGameObjectsWithTag("Blood");
        for (int i = 0; i < Bloods.Length; i++)
        {
            Destroy(Bloods[i]);
        }
    }

    /// <summary>
    /// Spawns one fighter per Raidpeople row. For each name it fetches the full row (name, gun,
    /// level, skin), picks the fighter template for the gun, sets its level, name and body sprites,
    /// and clones it into one of three depth lanes. The template itself is modified, so each
    /// survivor's settings are applied just before that survivor's clone is made.
    /// </summary>
    public void LoadPeople()
    {
        names = null;
        names = sql.MassQuery("SELECT Name from Raidpeople", 100);
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] != null)
            {
                temp = null;
                temp = sql.Query("SELECT * from Raidpeople WHERE Name='" + SqlText(names[i]) + "'", 4);
                // The gun name in column 1 picks a template, and the level in column 2 is parsed
                // onto that gun's own script type.
                switch (temp[1])
                {
                    case "AK47":
                        Surv = SAK47;
                        Surv.GetComponent<RaidAK47>().lvl = int.Parse(temp[2]);
                        break;
                    case "DE":
                        Surv = SDE;
                        Surv.GetComponent <RaidDE>().lvl = int.Parse(temp[2]);
                        break;
                    case "Dragunov":
                        Surv = SDragunov;
                        Surv.GetComponent<RaidDragunov>().lvl = int.Parse(temp[2]);
                        break;
                    case "Glock":
                        Surv = SGlock;
                        Surv.GetComponent<RaidGlock>().lvl = int.Parse(temp[2]);
                        break;
                    case "Ingram":
                        Surv = SIngram;
                        Surv.GetComponent<RaidIngram>().lvl = int.Parse(temp[2]);
                        break;
                    case "Ithaca":
                        Surv = SIthaca;
                        Surv.GetComponent<RaidIthaca>().lvl = int.Parse(temp[2]);
                        break;
                    case "M16":
                        Surv = SM16;
                        Surv.GetComponent<RaidM16>().lvl = int.Parse(temp[2]);
                        break;
                    case "M21":
                        Surv = SM21;
                        Surv.GetComponent<RaidM21>().lvl = int.Parse(temp[2]);
                        break;
                    case "Makarov":
                        Surv = SMakarov;
                        Surv.GetComponent<RaidMakarov>().lvl = int.Parse(temp[2]);
                        break;
                    case "Mossberg":
                        Surv = SMossberg;
                        Surv.GetComponent<RaidMossberg>().lvl = int.Parse(temp[2]);
                        break;
                    case "MP5":
                        Surv = SMP5;
                        Surv.GetComponent<RaidMP5>().lvl = int.Parse(temp[2]);
                        break;
                    case "Remington":
                        Surv = SRemington;
                        Surv.GetComponent<RaidRemington>().lvl = int.Parse(temp[2]);
                        break;
                    case "Winchester":
                        Surv = SWinchester;
                        Surv.GetComponent<RaidWinchester>().lvl = int.Parse(temp[2]);
                        break;
                }
                // The survivor's name goes onto the template's RaidSurvScript, and so onto the
                // clone made below.
                Surv.GetComponent<RaidSurvScript>().survname = names[i];
                bodyparts = null;
                // Every child SpriteRenderer named Head, Arm-1, Arm-2, Body, Leg-1 or Leg-2 gets
                // the matching sprite from the skin folder in column 3; renderers with other names
                // are left unchanged.
                bodyparts = Surv.GetComponentsInChildren<SpriteRenderer>();
                for(int j=0; j < bodyparts.Length; j++)
                {
                    switch (bodyparts[j].name)
                    {
                        case "Head":
                            bodyparts[j].sprite = Resources.Load<Sprite>("Characters/People/" + temp[3] + "/Head");
                            break;
                        case "Arm-1":
                            bodyparts[j].sprite = Resources.Load<Sprite>("Characters/People/" + temp[3] + "/Arm-1");
                            break;
                        case "Arm-2":
                            bodyparts[j].sprite = Resources.Load<Sprite>("Characters/People/" + temp[3] + "/Arm-2");
                            break;
                        case "Body":
                            bodyparts[j].sprite = Resources.Load<Sprite>("Characters/People/" + temp[3] + "/Body");
                            break;
                        case "Leg-1":
                            bodyparts[j].sprite = Resources.Load<Sprite>("Characters/People/" + temp[3] + "/Leg-1");
                            break;
                        case "Leg-2":
                            bodyparts[j].sprite = Resources.Load<Sprite>("Characters/People/" + temp[3] + "/Leg-2");
                            break;
                    }
                }
                // Random.Range(1, 4) picks lane 1, 2 or 3. Each lane has its own y band and z
                // depth, like the zombie lanes in Spawn, and survivors are placed at x 2345–2379,
                // beyond the zombies' 2200–2329.
                switch (UnityEngine.Random.Range(1, 4))
                {
                    case 1:
                        Instantiate(Surv, new Vector3(UnityEngine.Random.Range(2345, 2380), UnityEngine.Random.Range(152, 150), 3), Surv.transform.rotation);
                        break;
                    case 2:
                        Instantiate(Surv, new Vector3(UnityEngine.Random.Range(2345, 2380), UnityEngine.Random.Range(149, 147), 2.8f), Surv.transform.rotation);
                        break;
                    case 3:
                        Instantiate(Surv, new Vector3(UnityEngine.Random.Range(2345, 2380), UnityEngine.Random.Range(147.5f, 145f), 2.6f), Surv.transform.rotation);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Destroys the current survivor objects, then spawns fresh ones from Raidpeople so the squad
    /// matches the table for the new fight.
    /// </summary>
    public void ReloadPeople()
    {
        GameObject[] Survs = GameObject.FindGameObjectsWithTag("Surv");
        for(int j = 0; j < Survs.Length; j++)
        {
            Destroy(Survs[j]);
        }
        LoadPeople();
    }

    /// <summary>
    /// Spawns zcount zombies, each in a random lane at x 2200–2329 with a lane-specific y and z; a
    /// zcount of zero or less spawns nothing.
    /// </summary>
    public void Spawn(int zcount, int zhealth)
    {
        for (int i = 0; i < zcount; i++)
        {
            // Lane z depths step down from about 3 to 2.6, close to the z values LoadPeople gives
            // survivors in the same lanes.
            switch (UnityEngine.Random.Range(1, 4))
            {
                case 1:
                    SpawnPoint.x = UnityEngine.Random.Range(2200, 2330);
                    SpawnPoint.y = UnityEngine.Random.Range(150, 152);
                    SpawnPoint.z = UnityEngine.Random.Range(2.9f, 3.01f);
                    break;
                case 2:
                    SpawnPoint.x = UnityEngine.Random.Range(2200, 2330);
                    SpawnPoint.y = UnityEngine.Random.Range(149, 147);
                    SpawnPoint.z = UnityEngine.Random.Range(2.75f, 2.89f);
                    break;
                case 3:
                    SpawnPoint.x = UnityEngine.Random.Range(2200, 2330);
                    SpawnPoint.y = UnityEngine.Random.Range(147.5f, 145f);
                    SpawnPoint.z = UnityEngine.Random.Range(2.6f, 2.74f);
                    break;
            }
            zombie.GetComponent<RaidMove>().zhealth = zhealth;
            Instantiate(zombie, SpawnPoint, Quaternion.identity);
        }
    }

    /// <summary>
    /// Hides the results panel that RunAway opened; no data changes.
    /// </summary>
    public void CloseRaidResults()
    {
        click.Play();
        raidcomplete.enabled = false;
    }   
}
