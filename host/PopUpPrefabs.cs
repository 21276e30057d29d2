// The host's pop-up prefabs (what the Unity prefab files under Resources/PopUps would hold): each pop-up with its
// own orthographic camera and InputManager, a blocker that keeps touches from what lies under it, its texts and
// its buttons. All pop-up cameras share one pose far from the scenes; a pop-up type lies nearer that camera the
// later it can open over the others (loading, info, character, gacha, coins shop), so touches reach the top one.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using static SceneParts;

public static class PopUpPrefabs
{
	/// <summary>
	/// Shared depth of every pop-up camera, set in Root.
	/// </summary>
	public const float cameraDepth = 50f;
	const float stageY = 10000f;
	/// <summary>
	/// World z of every pop-up camera. Root places the camera at local z cameraZ - _z under a root
	/// at z _z, so the Info pop-up at z 200 gets local z -1200 and world z -1000.
	/// </summary>
	const float cameraZ = -1000f;
	/// <summary>
	/// Names the coin and diamond packs in the order Coins meets them. The index is clamped, so a
	/// fifth or later pack reuses "BIG".
	/// </summary>
	static readonly string[] packSizes = { "POOR", "LOW", "MID", "BIG" };
	/// <summary>
	/// Each path becomes a bare exSprite object named after its last segment, so "characters/boss3"
	/// gives "boss3".
	/// </summary>
	static readonly string[] characterPaths =
	{
		"characters/mechanic", "characters/boss0", "characters/boss1", "characters/boss2", "characters/boss3", "characters/boss4",
		"characters/boss5", "characters/boss6", "characters/boss7", "characters/boss8", "characters/boss9", "characters/boss10",
		"characters/boss11"
	};

	/// <summary>
	/// Each path maps to a factory that runs when that prefab is loaded. Gacha and Coins each serve
	/// two paths and differ by name, z and currency.
	/// </summary>
	public static void Register(GameHost _host)
	{
		Resources.RegisterPrefab("PopUps/LoadingPopUp", Loading);
		Resources.RegisterPrefab("PopUps/InfoPopUp", Info);
		Resources.RegisterPrefab("PopUps/CharacterPopUp", Character);
		Resources.RegisterPrefab("PopUps/GachaPopUp", () => Gacha("GachaPopUp", 400f));
		Resources.RegisterPrefab("PopUps/Gacha2PopUp", () => Gacha("Gacha2PopUp", 450f));
		Resources.RegisterPrefab("PopUps/CoinsPopUp3Coins", () => Coins("CoinsPopUp3Coins", CoinButton.CoinType.Coins));
		Resources.RegisterPrefab("PopUps/CoinsPopUp3Diamonds", () => Coins("CoinsPopUp3Diamonds", CoinButton.CoinType.Diamonds));
		foreach (string path in characterPaths)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			// name is declared inside the loop, so each lambda keeps its own value rather than the
			// last one.
			Resources.RegisterPrefab(path, () => new GameObject(name, typeof(exSprite)));
		}
	}

	/// <summary>
	/// Finish gives each pop-up one of these two layers, so every pop-up camera draws every pop-up.
	/// GameHost.ScreenPoint also picks a camera through this mask when it aims a touch at a pop-up
	/// control.
	/// </summary>
	public static int CameraMask
	{
		get { return LayerMask.GetMask("InfoPopUp", "LoadingPopUp"); }
	}

	static GameObject Loading()
	{
		// z 100 is the lowest pop-up z, which puts this root 1100 from the cameras at world z
		// -1000, against 1500 for the shops at z 500.
		GameObject root = Root("LoadingPopUp", 100f);
		LoadingPopUp popUp = root.AddComponent<LoadingPopUp>();
		// The loading icon is an exSprite on its own node above the text.
		popUp.loadingIcon = Node(root, "LoadingIcon", new Vector3(0f, 40f, 0f)).transform;
		popUp.loadingIcon.gameObject.AddComponent<exSprite>();
		popUp.text = Text(root, "Text", new Vector3(0f, -40f, 0f), "");
		return Finish(root, "LoadingPopUp");
	}

	static GameObject Info()
	{
		GameObject root = Root("InfoPopUp", 200f);
		InfoPopUp popUp = root.AddComponent<InfoPopUp>();
		GameObject panel = Node(root, "InfoPanel", Vector3.zero);
		popUp.text = Text(panel, "Text", new Vector3(0f, 60f, 0f), "");
		popUp.okButton = Button(panel, "OkButton", new Vector3(0f, -120f, 0f), new Vector2(240f, 90f), "OK");
		// The InputManager added by Root takes the OK button as its backUIControl, the same choice
		// the menus below make for their closing button.
		root.GetComponent<InputManager>().backUIControl = popUp.okButton;
		return Finish(root, "InfoPopUp");
	}

	static GameObject Character()
	{
		GameObject root = Root("CharacterPopUp", 300f);
		CharacterPopUp popUp = root.AddComponent<CharacterPopUp>();
		// The character pivot sits on the left, while the text and the menu buttons sit to its
		// right.
		popUp.characterPivot = Node(root, "CharacterPivot", new Vector3(-330f, -60f, 0f)).transform;
		popUp.text = Text(root, "Text", new Vector3(120f, 150f, 0f), "");
		GameObject menus = Node(root, "Menus", Vector3.zero);
		// Each menu's index is its place in this array, so inserting an entry shifts all later
		// ones. MenuOK and MenuOKCancel are reused for the tutorial and controls-choice menus
		// under their own names.
		popUp.nodes = new CharacterPopUpMenu[]
		{
			MenuOK(menus, "MenuOK"),
			MenuOKCancel(menus, "MenuOKCancel"),
			Menu3Options(menus),
			MenuOK(menus, "MenuTutorial"),
			MenuFuel(menus),
			MenuBossIntro(menus),
			MenuPartArrived(menus),
			MenuOKCancel(menus, "MenuControlsChoose"),
			MenuSpec(menus)
		};
		// All menus start hidden, and currentMenu points at the first of them while it is hidden.
		foreach (CharacterPopUpMenu menu in popUp.nodes)
			menu.gameObject.SetActive(false);
		popUp.currentMenu = popUp.nodes[0];
		return Finish(root, "LoadingPopUp");
	}

	static CharacterPopUpMenu MenuOK(GameObject _menus, string _name)
	{
		CharacterPopUpMenuOK menu = Node(_menus, _name, Vector3.zero).AddComponent<CharacterPopUpMenuOK>();
		menu.okButton = Button(menu.gameObject, "OkButton", new Vector3(120f, -180f, 0f), new Vector2(240f, 90f), "OK");
		menu.backUIControl = menu.okButton;
		return menu;
	}

	static CharacterPopUpMenu MenuOKCancel(GameObject _menus, string _name)
	{
		CharacterPopUpMenuOKCancel menu = Node(_menus, _name, Vector3.zero).AddComponent<CharacterPopUpMenuOKCancel>();
		menu.okButton = Button(menu.gameObject, "OkButton", new Vector3(0f, -180f, 0f), new Vector2(240f, 90f), null);
		// The texts sit at local z -1, one unit nearer the cameras than their button, so they draw
		// in front of it.
		menu.okText = Text(menu.okButton.gameObject, "OkText", new Vector3(0f, 0f, -1f), "");
		menu.cancelButton = Button(menu.gameObject, "CancelButton", new Vector3(270f, -180f, 0f), new Vector2(240f, 90f), null);
		menu.cancelText = Text(menu.cancelButton.gameObject, "CancelText", new Vector3(0f, 0f, -1f), "");
		menu.backUIControl = menu.cancelButton;
		return menu;
	}

	static CharacterPopUpMenu Menu3Options(GameObject _menus)
	{
		CharacterPopUpMenu3Options menu = Node(_menus, "Menu3Options", Vector3.zero).AddComponent<CharacterPopUpMenu3Options>();
		// The three buttons are 240 apart, at x -150, 90 and 330, and the right one doubles as the
		// back control.
		menu.buttonLeft = Button(menu.gameObject, "LeftButton", new Vector3(-150f, -180f, 0f), new Vector2(220f, 90f), null);
		menu.buttonLeftText = Text(menu.buttonLeft.gameObject, "LeftText", new Vector3(0f, 0f, -1f), "");
		menu.buttonCenter = Button(menu.gameObject, "CenterButton", new Vector3(90f, -180f, 0f), new Vector2(220f, 90f), null);
		menu.buttonCenterText = Text(menu.buttonCenter.gameObject, "CenterText", new Vector3(0f, 0f, -1f), "");
		menu.buttonRight = Button(menu.gameObject, "RightButton", new Vector3(330f, -180f, 0f), new Vector2(220f, 90f), null);
		menu.buttonRightText = Text(menu.buttonRight.gameObject, "RightText", new Vector3(0f, 0f, -1f), "");
		menu.backUIControl = menu.buttonRight;
		return menu;
	}

	static CharacterPopUpMenu MenuFuel(GameObject _menus)
	{
		FuelPopUp menu = Node(_menus, "MenuFuel", Vector3.zero).AddComponent<FuelPopUp>();
		menu.waitTimeText = Text(menu.gameObject, "WaitTime", new Vector3(120f, 40f, 0f), "");
		menu.video = Button(menu.gameObject, "VideoButton", new Vector3(-60f, -100f, 0f), new Vector2(220f, 90f), "Watch a video");
		menu.refillDiamondButton = Button(menu.gameObject, "RefillButton", new Vector3(180f, -100f, 0f), new Vector2(220f, 90f), "Refill");
		menu.refillDiamondPrice = Text(menu.refillDiamondButton.gameObject, "Price", new Vector3(0f, -25f, -1f), "");
		// The IAP refill button takes the same spot as the diamond refill button and starts
		// inactive, so only one of the two shows at a time.
		menu.refillIAPButton = Button(menu.gameObject, "RefillIAPButton", new Vector3(180f, -100f, 0f), new Vector2(220f, 90f), "Refill");
		menu.refillIAPButton.gameObject.SetActive(false);
		// The X at the top right closes the fuel menu and also serves as its back control.
		menu.okButton = Button(menu.gameObject, "OkButton", new Vector3(400f, 260f, 0f), new Vector2(80f, 80f), "X");
		// The debug refill buttons and their time texts share one node, so one SetActive on
		// developNode shows or hides all four.
		GameObject develop = Node(menu.gameObject, "DevelopNode", new Vector3(0f, -240f, 0f));
		menu.developNode = develop;
		menu.refillButton = Button(develop, "DebugRefillButton", new Vector3(-120f, 0f, 0f), new Vector2(200f, 60f), "Fill tank");
		menu.fillOneButton = Button(develop, "DebugFillOneButton", new Vector3(120f, 0f, 0f), new Vector2(200f, 60f), "Fill one");
		menu.timeText = Text(develop, "TimeText", new Vector3(-120f, 50f, 0f), "");
		menu.timeOneText = Text(develop, "TimeOneText", new Vector3(120f, 50f, 0f), "");
		menu.backUIControl = menu.okButton;
		return menu;
	}

	static CharacterPopUpMenu MenuBossIntro(GameObject _menus)
	{
		CharacterPopUpBossIntro menu = Node(_menus, "MenuBossIntro", Vector3.zero).AddComponent<CharacterPopUpBossIntro>();
		menu.title = Text(menu.gameObject, "Title", new Vector3(120f, 250f, 0f), "");
		menu.characterName = Text(menu.gameObject, "CharacterName", new Vector3(-330f, -250f, 0f), "");
		// The car pivot at z -20 lies in front of the menu's texts and buttons.
		menu.carPivot = Node(menu.gameObject, "CarPivot", new Vector3(150f, 0f, -20f)).transform;
		menu.okButton = Button(menu.gameObject, "OkButton", new Vector3(120f, -200f, 0f), new Vector2(240f, 90f), "OK");
		// The preview is built for each CharacterPopUp rather than registered under a path, and it
		// is handed to the menu as a live object.
		menu.carPreviewPrefab = CarPreviewPrefab();
		menu.backUIControl = menu.okButton;
		return menu;
	}

	static GameObject CarPreviewPrefab()
	{
		GameObject preview = new GameObject("CarPreview");
		CarPreview carPreview = preview.AddComponent<CarPreview>();
		// Each call makes new materials from Shader.Find, so separate previews do not share
		// material instances.
		Material neon = new Material(Shader.Find("Particles/Additive"));
		carPreview.neonShadow = Node(preview, "NeonShadow", Vector3.zero).AddComponent<MeshRenderer>();
		carPreview.neonShadow.sharedMaterial = neon;
		Material skid = new Material(Shader.Find("Diffuse"));
		carPreview.skidMarks = Node(preview, "SkidMarks", Vector3.zero).AddComponent<MeshRenderer>();
		carPreview.skidMarks.sharedMaterial = skid;
		return preview;
	}

	static CharacterPopUpMenu MenuPartArrived(GameObject _menus)
	{
		PartArrivedPopUp menu = Node(_menus, "MenuPartArrived", Vector3.zero).AddComponent<PartArrivedPopUp>();
		menu.partNode = Node(menu.gameObject, "PartNode", new Vector3(120f, 0f, -20f)).transform;
		// The particle node at z -10 sits just behind the part at z -20 and in front of the
		// buttons.
		menu.particles = Node(menu.gameObject, "Particles", new Vector3(120f, 0f, -10f));
		menu.particles.AddComponent<ParticleSystem>();
		menu.equipButton = Button(menu.gameObject, "EquipButton", new Vector3(120f, -200f, 0f), new Vector2(240f, 90f), "Equip");
		menu.backUIControl = menu.equipButton;
		return menu;
	}

	static CharacterPopUpMenu MenuSpec(GameObject _menus)
	{
		CharacterPopUpSpec menu = Node(_menus, "MenuSpec", Vector3.zero).AddComponent<CharacterPopUpSpec>();
		exAtlas icons = new exAtlas();
		// One atlas with three icon names serves both spec bars.
		icons.names.AddRange(new string[] { "icon_speed", "speed_wheel_icon", "wheel_icon 1" });
		menu.yourSpec = SpecBar(menu.gameObject, "YourSpec", new Vector3(120f, 20f, 0f), icons);
		menu.desiredSpec = SpecBar(menu.gameObject, "DesiredSpec", new Vector3(120f, -60f, 0f), icons);
		menu.okButton = Button(menu.gameObject, "OkButton", new Vector3(0f, -180f, 0f), new Vector2(240f, 90f), null);
		menu.okText = Text(menu.okButton.gameObject, "OkText", new Vector3(0f, 0f, -1f), "");
		menu.cancelButton = Button(menu.gameObject, "CancelButton", new Vector3(270f, -180f, 0f), new Vector2(240f, 90f), null);
		menu.cancelText = Text(menu.cancelButton.gameObject, "CancelText", new Vector3(0f, 0f, -1f), "");
		menu.backUIControl = menu.cancelButton;
		return menu;
	}

	static CarSpecsBar2 SpecBar(GameObject _parent, string _name, Vector3 _position, exAtlas _icons)
	{
		// Lays a bar out from left to right: the icon at x -260, the name and bar at -200, and the
		// values at 220 and 300.
		CarSpecsBar2 bar = Node(_parent, _name, _position).AddComponent<CarSpecsBar2>();
		bar.specName = Text(bar.gameObject, "SpecName", new Vector3(-200f, 25f, 0f), "");
		bar.icon = Node(bar.gameObject, "Icon", new Vector3(-260f, 0f, 0f)).AddComponent<exSprite>();
		bar.icon.atlas = _icons;
		bar.bar = Node(bar.gameObject, "Bar", new Vector3(-200f, 0f, 0f)).transform;
		// BarDif lies 1 unit behind Bar, so Bar draws over it.
		bar.barDif = Node(bar.gameObject, "BarDif", new Vector3(-200f, 0f, 1f)).transform;
		bar.textValue = Text(bar.gameObject, "Value", new Vector3(220f, 0f, 0f), "");
		bar.textValueDif = Text(bar.gameObject, "ValueDif", new Vector3(300f, 0f, 0f), "");
		bar.maxValue = 1f;
		return bar;
	}

	static GameObject Gacha(string _name, float _z)
	{
		GameObject root = Root(_name, _z);
		GachaPopUp popUp = root.AddComponent<GachaPopUp>();
		popUp.text = Text(root, "Text", new Vector3(0f, 200f, 0f), "");
		popUp.previewPivot = Node(root, "PreviewPivot", new Vector3(0f, 20f, -20f)).transform;
		popUp.okButton = Button(root, "OkButton", new Vector3(-140f, -200f, 0f), new Vector2(240f, 90f), null);
		popUp.okText = Text(popUp.okButton.gameObject, "OkText", new Vector3(0f, 0f, -1f), "");
		popUp.cancelButton = Button(root, "CancelButton", new Vector3(140f, -200f, 0f), new Vector2(240f, 90f), null);
		popUp.cancelText = Text(popUp.cancelButton.gameObject, "CancelText", new Vector3(0f, 0f, -1f), "");
		root.GetComponent<InputManager>().backUIControl = popUp.cancelButton;
		return Finish(root, "InfoPopUp");
	}

	static GameObject Coins(string _name, CoinButton.CoinType _type)
	{
		// game_params is read and parsed each time a shop pop-up is built, and the packs come from
		// its packQuantities.
		GameParams gameParams = JsonConvert.DeserializeObject<GameParams>(Resources.Load<TextAsset>("game_params").text);
		string prefix = _type == CoinButton.CoinType.Coins ? "coins_" : "diamonds_";
		string keyPrefix = _type == CoinButton.CoinType.Coins ? "COINS_" : "DIAMONDS_";

		GameObject root = Root(_name, 500f);
		CoinsPopUp3 popUp = root.AddComponent<CoinsPopUp3>();
		Text(root, "Title", new Vector3(0f, 260f, 0f), _type == CoinButton.CoinType.Coins ? "Coins" : "Diamonds");
		popUp.okButton = Button(root, "CloseButton", new Vector3(420f, 260f, 0f), new Vector2(80f, 80f), "X");
		GameObject list = Node(root, "ScrollList", new Vector3(0f, -20f, 0f));
		list.AddComponent<BoxCollider>().size = new Vector3(900f, 320f, 1f);
		popUp.scrollList2 = list.AddComponent<ScrollList2>();
		popUp.scrollList2.gap = 20f;

		int index = 0;
		// Only packs whose key starts with the prefix count, and index advances only for those, in
		// the order packQuantities enumerates them.
		foreach (KeyValuePair<string, int> pack in gameParams.packQuantities)
		{
			if (!pack.Key.StartsWith(prefix))
				continue;
			BoundingBoxButton button = Button(list, "Buy_" + pack.Key, new Vector3(0f, 0f, -5f), new Vector2(200f, 280f), null);
			CoinButton coinButton = button.gameObject.AddComponent<CoinButton>();
			coinButton.id = pack.Key;
			coinButton.type = _type;
			// For example, the third matching coins pack gets "COINS_MID", and a fifth one
			// "COINS_BIG".
			coinButton.key = keyPrefix + packSizes[Mathf.Min(index, packSizes.Length - 1)];
			// Coin packs cost their amount divided by coinsPerDiamond in whole diamonds, never
			// less than 1, and a zero rate is treated as 1. For example, 2500 coins at 100 per
			// diamond cost 25, and 50 coins cost 1. Diamond packs cost 0.
			coinButton.diamondCost = _type == CoinButton.CoinType.Coins ? Mathf.Max(1, pack.Value / Mathf.Max(1, gameParams.coinsPerDiamond)) : 0;
			coinButton.titleTxt = Text(button.gameObject, "Title", new Vector3(0f, 100f, -1f), "");
			coinButton.coinsTxt = Text(button.gameObject, "Amount", new Vector3(0f, 20f, -1f), "");
			coinButton.priceTxt = Text(button.gameObject, "Price", new Vector3(0f, -90f, -1f), "");
			coinButton.bestValue = Text(button.gameObject, "BestValue", new Vector3(0f, 150f, -1f), "Best value!").gameObject;
			// The best-value label starts hidden on every pack.
			coinButton.bestValue.SetActive(false);
			coinButton.freeButton = Button(button.gameObject, "Free_" + pack.Key, new Vector3(0f, -170f, -1f), new Vector2(160f, 50f), "Free");
			index++;
		}
		root.GetComponent<InputManager>().backUIControl = popUp.okButton;
		return Finish(root, "InfoPopUp");
	}

	static GameObject Root(string _name, float _z)
	{
		GameObject root = new GameObject(_name);
		// The root sits at y 10000 and at the given z, which sets how far it lies from the shared
		// camera pose.
		root.transform.localPosition = new Vector3(0f, stageY, _z);
		GameObject cameraObject = Node(root, "Camera", new Vector3(0f, 0f, cameraZ - _z));
		Camera2D(cameraObject, CameraMask, cameraDepth);
		root.AddComponent<InputManager>();
		// The blocker at local z 40 lies farther from the camera than the pop-up's own controls,
		// which sit at z 1 or less.
		GameObject blocker = Node(root, "Blocker", new Vector3(0f, 0f, 40f));
		blocker.AddComponent<BoxCollider>().size = new Vector3(4000f, 4000f, 1f);
		blocker.AddComponent<UIControl>();
		return root;
	}

	static GameObject Finish(GameObject _root, string _layer)
	{
		// Runs after every child is built, so each node gets the layer.
		TRN2Utils.ChangeLayerRecursively(_root, LayerMask.NameToLayer(_layer));
		return _root;
	}
}
