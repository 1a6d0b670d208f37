/*
 * The start: plays the engine's part. It opens the save folder (a new game's data goes into one
 * that has no save), builds each scene's objects in code with the game's real components and the
 * links their public fields expect, runs frames, and takes typed commands, one a line:
 * press NAME [N], set OBJECT FIELD VALUE, wait SECONDS, show, show NAME, quit.
 * Scenes: 3 home, 5 the raid map, 7 the battle. No scene files: art is blank, cloned from prefabs
 * that are built here.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	public const int Home = 3, Raid = 5, Battle = 7;
	/// <summary>Real seconds a frame; wait runs frames of this length.</summary>
	public const float FrameStep = 0.02f;
	public static int Scene;
	static GameObject camera;
	static readonly string[] Guns = {"Makarov", "Glock", "Ingram", "DE", "AK47", "M16", "MP5", "Dragunov", "Remington", "M21", "Ithaca", "Winchester", "Mossberg"};
	static readonly string[] Parts = {"Head", "Arm-1", "Arm-2", "Body", "Leg-1", "Leg-2"};

	/// <summary>dotnet run --project host -- N opens scene N; GAME_SAVE names the save folder.</summary>
	public static void Main(string[] args) {
		Open(Environment.GetEnvironmentVariable("GAME_SAVE") ?? "save");
		Console.Write(Load(args.Length > 0 ? int.Parse(args[0]) : Home));
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			Console.Write(Do(line));
		}
	}

	/// <summary>Keeps the database and PlayerPrefs in folder; a folder with no save gets a new game.</summary>
	public static void Open(string folder) {
		Application.persistentDataPath = folder;
		Directory.CreateDirectory(folder);
		if (File.Exists(SQL.DatabasePath)) {
			return;
		}
		new SQL().NonQuery(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "newgame.sql")));
		foreach (string pref in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "newgame.prefs"))) {
			string[] pair = pref.Split('=', 2);
			PlayerPrefs.SetString(pair[0], pair[1]);
		}
	}

	/// <summary>Drops the open scene, builds scene n and runs its first frame.</summary>
	public static string Load(int n) {
		if (n != Home && n != Raid && n != Battle) {
			return "no scene " + n + "\n";
		}
		Engine.Clear();
		Engine.PendingScene = null;
		// Each scene starts at normal speed; the battle stops and speeds time itself.
		Time.timeScale = 1f;
		Engine.Loading = true;
		camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<SQL>();
		if (n == Home) {
			BuildHome();
		} else if (n == Raid) {
			BuildRaid();
		} else {
			BuildBattle();
		}
		Engine.Loading = false;
		Scene = n;
		Engine.Awaken();
		Engine.Step(FrameStep);
		return "scene " + n + "\n";
	}

	static void BuildBattle() {
		camera.AddComponent<Names>();
		camera.AddComponent<Translate4>();
		camera.AddComponent<BattleCheck>();
		BattleScript battle = camera.AddComponent<BattleScript>();
		Buttons(battle, "Pay", "GoHome", "StartFight", "LoadChange", "ChangeYes", "ChangeNo", "WarningOk");
		Link(battle, null, "mybulletstext=MyBulletsCount", "enemybulletstext=EnemyBulletsCount", "changebutton=LoadChange");
		GameObject blood = Prefab("Blood", "Blood"), bullet = Trail("Bullet", typeof(MoveTrail)), enemybullet = Trail("EnemyBullet", typeof(EnemyMoveTrail));
		foreach (string gun in Guns) {
			Set(battle, "S" + gun, Fighter("S" + gun, "Surv", gun, typeof(BattleSurvScript), "Battle", bullet, blood, -1f));
			Set(battle, "E" + gun, Fighter("E" + gun, "Enemy", gun, typeof(EnemySurvScript), "Enemy", enemybullet, blood, 1f));
		}
	}

	static void BuildRaid() {
		camera.AddComponent<Names>();
		camera.AddComponent<RoomCheck>().enabled = false;
		new GameObject("GAv4(Clone)").AddComponent<GoogleAnalyticsV4>();
		NewRaid raid = camera.AddComponent<NewRaid>();
		Buttons(raid, "GoHome", "RunAway", "CloseRaidResults");
		Link(raid, null, "raidbulletstext=MyBulletsCount", "maincamera=Main Camera", "goawaybutton=RunAway", "gohomebutton=GoHome");
		GameObject blood = Prefab("Blood", "Blood"), bullet = Trail("Bullet", typeof(MoveTrail));
		foreach (string gun in Guns) {
			Set(raid, "S" + gun, Fighter("S" + gun, "Surv", gun, typeof(RaidSurvScript), "Raid", bullet, blood, -1f));
		}
		GameObject zombie = Body("zombie", "Enemy");
		Set(zombie.AddComponent<RaidMove>(), "BloodParticles", blood);
		Set(raid, "zombie", zombie);
		GameObject tile = Prefab("raidtile", "Raidtile");
		Link(tile.AddComponent<SurvsMenu>(), tile.transform);
		Engine.MakePrefab(tile);
		Set(raid, "raidtile", tile);
		raid.houses = Enumerable.Range(1, 7).Select(i => Widget("house" + i)).ToArray();
		raid.mebeldown = Enumerable.Range(1, 19).Select(i => Prefab("mebeldown" + i, "Mebel", 145f)).ToArray();
		raid.mebeltop = Enumerable.Range(1, 7).Select(i => Prefab("mebeltop" + i, "Mebel", 170f)).ToArray();
	}

	static void BuildHome() {
		camera.AddComponent<Translate3>();
		Link(camera.AddComponent<InGameUI>(), null);
		BuildMenu menu = camera.AddComponent<BuildMenu>();
		ChangeGun change = camera.AddComponent<ChangeGun>();
		Buttons(menu, "BuildCount");
		Buttons(change, "LoadGuns", "CloseGuns");
		Link(menu, null);
		Link(change, null);
		change.cgcanvas.enabled = true;
		GameObject item = Prefab("gunitem", "Gunitem");
		Link(item.AddComponent<Gunitem>(), item.transform);
		Engine.MakePrefab(item);
		change.gunitem = item;
		BlockScript block = new GameObject("Block").AddComponent<BlockScript>();
		block.type = "Wood";
		block.curhealth = int.Parse(camera.GetComponent<SQL>().Query("SELECT Health FROM Defend WHERE Name='Block'", 1)[0]);
		Link(block, block.transform);
	}

	/// <summary>A button object per method, named by it, whose onClick calls that method.</summary>
	static void Buttons(MonoBehaviour target, params string[] methods) {
		foreach (string method in methods) {
			MethodInfo call = target.GetType().GetMethod(method, Type.EmptyTypes);
			new GameObject(method).AddComponent<Button>().onClick.AddListener(() => call.Invoke(target, null));
		}
	}

	/// <summary>
	/// Fills the empty public fields that name a component: the Main Camera's scripts for script
	/// fields, otherwise the object named by the field (or by a rename field=name), made under
	/// parent when missing. Canvases start hidden; sounds get a blank clip.
	/// </summary>
	static void Link(Component target, Transform parent, params string[] renames) {
		var names = renames.Select(r => r.Split('=')).ToDictionary(r => r[0], r => r[1]);
		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (!typeof(Component).IsAssignableFrom(field.FieldType) || field.GetValue(target) != null) {
				continue;
			}
			if (typeof(MonoBehaviour).IsAssignableFrom(field.FieldType)) {
				field.SetValue(target, camera.GetComponent(field.FieldType));
				continue;
			}
			string name = names.TryGetValue(field.Name, out string rename) ? rename : field.Name;
			GameObject go = parent == null ? GameObject.Find(name) : parent.FindChild(name)?.gameObject;
			if (go == null) {
				go = field.FieldType == typeof(Image) || field.FieldType == typeof(RectTransform) ? Widget(name, false) : new GameObject(name);
				go.transform.parent = parent;
			}
			Component part = go.GetComponent(field.FieldType) ?? go.AddComponent(field.FieldType);
			if (part is Canvas canvas) {
				canvas.enabled = false;
			}
			if (part is AudioSource sound) {
				sound.clip = Resources.Load<AudioClip>("Sounds/" + name);
			}
			field.SetValue(target, part);
		}
	}

	/// <summary>A UI object: a RectTransform with an Image, and a Button when asked.</summary>
	static GameObject Widget(string name, bool button = true) {
		var go = new GameObject(name);
		go.AddComponent<RectTransform>();
		go.AddComponent<Image>();
		if (button) {
			go.AddComponent<Button>();
		}
		return go;
	}

	static void Set(object target, string field, object value) {
		target.GetType().GetField(field).SetValue(target, value);
	}

	/// <summary>An object that is only cloned, with a blank sprite.</summary>
	static GameObject Prefab(string name, string tag, float y = 0f) {
		var go = new GameObject(name) { tag = tag };
		go.transform.position = new Vector3(0f, y, 3f);
		go.AddComponent<SpriteRenderer>();
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>A prefab with a 2D collider of that width and height.</summary>
	static GameObject Body(string name, string tag, float width = 10f, float height = 30f) {
		GameObject go = Prefab(name, tag);
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	static GameObject Trail(string tag, Type mover) {
		GameObject go = Body(tag, tag, 4f, 2f);
		go.AddComponent(mover);
		return go;
	}

	static GameObject Child(GameObject parent, string name, Vector3 at) {
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = at;
		return go;
	}

	/// <summary>
	/// A fighter prefab: its survivor script and gun script (prefix + gun), a Gun child with a
	/// FirePoint on the side it faces (-1 left, toward the enemies; 1 right, toward the squad),
	/// body-part renderers, animation, sound and a collider.
	/// </summary>
	static GameObject Fighter(string name, string tag, string gun, Type body, string prefix, GameObject trail, GameObject blood, float facing) {
		GameObject go = Body(name, tag);
		Child(Child(go, "Gun", new Vector3(4f * facing, 4f, 0f)), "FirePoint", new Vector3(4f * facing, 0f, 0f));
		foreach (string part in Parts) {
			Child(go, part, new Vector3(0f, 0f, 0f)).AddComponent<SpriteRenderer>();
		}
		go.AddComponent<Animation>();
		go.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("GunSounds/" + gun + "Shooting");
		Set(go.AddComponent(body), "BloodParticles", blood);
		Set(go.AddComponent(typeof(BattleScript).Assembly.GetType(prefix + gun)), "BulletTrailPrefab", trail);
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>Runs frames for that many real seconds, switching scene after a frame that loads one.</summary>
	public static string Run(float seconds) {
		string said = "";
		for (float t = 0f; t < seconds; t += FrameStep) {
			Engine.Step(FrameStep);
			said += Switch();
		}
		return said;
	}

	static string Switch() {
		return Engine.PendingScene is int n ? Load(n) : "";
	}

	/// <summary>Runs one command line and returns what it prints.</summary>
	public static string Do(string line) {
		string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
		try {
			switch (words.Length == 0 ? "" : words[0]) {
			case "":
				return "";
			case "press":
				return Press(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
			case "set":
				return SetField(words[1], words[2], string.Join(" ", words.Skip(3)));
			case "wait":
				return Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			case "show":
				return words.Length > 1 ? Show(words[1]) : Show();
			default:
				return "unknown command: " + words[0] + "\n";
			}
		} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) {
			return "usage: press NAME [N] | set OBJECT FIELD VALUE | wait SECONDS | show [NAME] | quit\n";
		}
	}

	/// <summary>Taps the Button on the Nth object named name in a frame, as a tap would: a disabled button does nothing.</summary>
	static string Press(string name, int nth) {
		Button button = Engine.Objects.Where(o => o.name == name).Skip(nth - 1).FirstOrDefault()?.GetComponent<Button>();
		if (button == null) {
			return "no button: " + name + "\n";
		}
		if (!button.enabled) {
			return name + " is disabled\n";
		}
		try {
			button.onClick.Invoke();
		} catch (TargetInvocationException e) {
			return "error: " + e.InnerException.Message + "\n";
		}
		return Run(FrameStep);
	}

	static string SetField(string name, string field, string value) {
		GameObject go = GameObject.Find(name);
		foreach (Component c in go == null ? Enumerable.Empty<Component>() : go.GetComponents()) {
			FieldInfo f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
			if (f != null) {
				f.SetValue(c, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
				return "";
			}
		}
		return "no field " + field + " on " + name + "\n";
	}

	/// <summary>The scene number, every Text, the enabled Canvases and the count of each tag.</summary>
	static string Show() {
		var s = new StringBuilder("scene " + Scene + "\n");
		foreach (GameObject go in Engine.Objects) {
			if (go.GetComponent<Text>() is Text text) {
				s.Append(PathOf(go) + ": " + text.text + "\n");
			}
		}
		s.Append("canvases on: " + string.Join(", ", Engine.Objects.Where(o => o.GetComponent<Canvas>() is Canvas c && c.enabled).Select(o => o.name)) + "\n");
		foreach (var tag in Engine.Objects.GroupBy(o => o.tag).Where(g => g.Key != "Untagged")) {
			s.Append("tag " + tag.Key + ": " + tag.Count() + "\n");
		}
		return s.ToString();
	}

	/// <summary>An object's components with their public fields, and the sprites it and its children show.</summary>
	static string Show(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null) {
			return "no object: " + name + "\n";
		}
		var s = new StringBuilder(PathOf(go) + " tag " + go.tag + "\n");
		foreach (Component c in go.GetComponents()) {
			s.Append("  " + c.GetType().Name + "\n");
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				s.Append("    " + f.Name + " = " + Format(f.GetValue(c)) + "\n");
			}
		}
		foreach (SpriteRenderer r in go.GetComponentsInChildren<SpriteRenderer>()) {
			s.Append("  sprite " + r.name + ": " + Format(r.sprite) + "\n");
		}
		foreach (Image i in go.GetComponentsInChildren<Image>()) {
			s.Append("  image " + i.name + ": " + Format(i.sprite) + "\n");
		}
		return s.ToString();
	}

	static string Format(object value) {
		if (value == null) {
			return "null";
		}
		if (value is UnityEngine.Object o) {
			return o.name;
		}
		if (value is IEnumerable list && !(value is string)) {
			object[] items = list.Cast<object>().ToArray();
			return items.Length > 20 ? "[" + items.Length + " items]" : "[" + string.Join(", ", items.Select(Format)) + "]";
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	static string PathOf(GameObject go) {
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}
}
