// Scene-building helpers of the example: plain objects, blank art, UI pieces, animals and prefabs,
// each made by one function that the scene builders and the tests share.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Factory
{
	/// <summary>
	/// Layer 2 is Unity's built-in Ignore Raycast layer, so triggers put on it are skipped by
	/// raycasts that use the default mask.
	/// </summary>
	public static readonly int Default = 0, IgnoreRaycast = 2;
	/// <summary>
	/// These layers are looked up by name once, when the class is first used, and are later
	/// combined into bit masks such as 1 &lt;&lt; Ground | 1 &lt;&lt; Obstacles.
	/// </summary>
	public static readonly int Ground = LayerMask.NameToLayer("Ground"), Obstacles = LayerMask.NameToLayer("Obstacles"),
		Water = LayerMask.NameToLayer("Water");

	// ---- objects and components ----

	public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3), int layer = 0)
	{
		// The local position is set after parenting with worldPositionStays false, so pos is
		// relative to the parent. With no parent it is a world position.
		var go = new GameObject(name);
		go.layer = layer;
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = pos;
		return go;
	}

	/// <summary>AddComponent, with the empty lists, arrays, strings and plain [Serializable] values a
	/// scene file gives a component's serialized fields.</summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		// Fill receives the component's runtime type and starts at depth 0, so fields declared in
		// T and in each of its own base classes are filled.
		T c = go.AddComponent<T>();
		Fill(c, c.GetType(), 0);
		return c;
	}

	/// <summary>
	/// Walks from t up through its base types and stops before the engine's Component, Behaviour
	/// and MonoBehaviour bases. DeclaredOnly makes each level list only its own fields, so private
	/// fields of base classes are reached too.
	/// </summary>
	static void Fill(object o, Type t, int depth)
	{
		for (; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Skips readonly fields, [NonSerialized] fields and private fields without
				// [SerializeField]. It also skips any field that is already non-null, so
				// initializer values survive, and value-type fields are always skipped because
				// their boxed value is never null.
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))
					|| f.GetValue(o) != null)
					continue;
				Type ft = f.FieldType;
				object v = null;
				// A string becomes "", an array becomes a zero-length array of its element type,
				// and a List<> becomes an empty list. Other field types stay null unless they pass
				// the class test below.
				if (ft == typeof(string))
					v = "";
				else if (ft.IsArray)
					v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					v = Activator.CreateInstance(ft);
				else if (depth < 3 && ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false)
					&& !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					// A nested [Serializable] class that is not a Unity object and has a
					// parameterless constructor is created and filled in turn. The depth < 3 test
					// allows three nested levels: objects created at depth 1, 2 and 3 are filled,
					// but class fields inside the depth-3 object stay null.
					v = Activator.CreateInstance(ft);
					Fill(v, ft, depth + 1);
				}
				if (v != null)
					f.SetValue(o, v);
			}
	}

	public static T Child<T>(Transform parent, string name, Vector3 pos = default(Vector3)) where T : Component
	{
		// Creates a new child object under parent and adds T through Add, so T's serialized fields
		// get their empty defaults.
		return Add<T>(Obj(name, parent, pos));
	}

	public static GameObject Prefab(GameObject root)
	{
		return EngineHost.MakePrefab(root);
	}

	// ---- blank art ----

	public static Material Mat(string name)
	{
		// Each call makes a new Standard-shader material named after its use, so no two renderers
		// share one.
		return new Material(Shader.Find("Standard")) { name = name };
	}

	public static Sprite Spr()
	{
		// A blank 4×4 texture used over its whole rect, with the pivot at its centre.
		return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
	}

	public static AudioClip Clip(string name)
	{
		// 4410 mono samples at 44100 Hz, not streamed, gives a silent 0.1-second clip.
		return AudioClip.Create(name, 4410, 1, 44100, false);
	}

	public static MeshRenderer Mesh(Transform parent, string name, Vector3 pos = default(Vector3))
	{
		// Only a MeshRenderer is added, with its own material named after the object; no
		// MeshFilter is created.
		var r = Child<MeshRenderer>(parent, name, pos);
		r.sharedMaterial = Mat(name);
		return r;
	}

	public static ParticleSystem Particles(Transform parent, string name)
	{
		return Child<ParticleSystem>(parent, name);
	}

	public static List<Age> Ages()
	{
		// Order matters: Wire takes ages[0] (Child) as SummonGhostAbility's child age and ages[1]
		// (Adult) as MakeChildAbility's adult age. Each call builds new instances, so every animal
		// gets its own list.
		var ages = new List<Age>();
		foreach (var (name, scale) in new[] { ("Child", 0.7f), ("Adult", 1f), ("Ghost", 1f) })
		{
			var age = ScriptableObject.CreateInstance<Age>();
			age.name = name;
			age.scale = scale;
			ages.Add(age);
		}
		// Only Ghost gets an override skin; Child and Adult keep the field's default.
		ages[2].uniqueOverrideSkin = Mat("GhostSkin");
		return ages;
	}

	// ---- world pieces ----

	public static BoxCollider Box(GameObject go, Vector3 size, Vector3 center = default(Vector3), bool trigger = false)
	{
		var box = Add<BoxCollider>(go);
		box.size = size;
		box.center = center;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>A visible box (ground, wall, water, den, rock, tree).</summary>
	public static GameObject Block(string name, Transform parent, Vector3 pos, Vector3 size, int layer, string tag = null, bool trigger = false)
	{
		// The tag is set only when one is given. The collider is centred on the object, and the
		// renderer gets a material named after it.
		var go = Obj(name, parent, pos, layer);
		if (tag != null)
			go.tag = tag;
		Box(go, size, Vector3.zero, trigger);
		Add<MeshRenderer>(go).sharedMaterial = Mat(name);
		return go;
	}

	/// <summary>A trigger child whose enters and exits reach its itemCheckers.</summary>
	public static PlayerTriggerCollider Trigger(Transform parent, string name, Vector3 pos, Vector3 size)
	{
		// The trigger sits on the Ignore Raycast layer so that raycasts through the area it covers
		// are not stopped by it.
		var go = Obj(name, parent, pos, IgnoreRaycast);
		Box(go, size, Vector3.zero, true);
		return Add<PlayerTriggerCollider>(go);
	}

	// ---- UI ----

	public static T Ui<T>(Transform parent, string name, float width = 100, float height = 30) where T : Component
	{
		var go = Obj(name, parent);
		// The RectTransform is added before T, so T is created on a UI object of the given size.
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		// When T is RectTransform (or any component already present), the existing one is returned
		// instead of adding a second.
		return go.GetComponent<T>() ?? Add<T>(go);
	}

	public static Text Label(Transform parent, string name, string text = "")
	{
		var t = Ui<Text>(parent, name);
		t.text = text;
		return t;
	}

	public static Image Img(Transform parent, string name, float width = 100)
	{
		var image = Ui<Image>(parent, name, width);
		image.sprite = Spr();
		return image;
	}

	/// <summary>A button with its image, wired to onClick; with cooldown, a btnCd overlay child.</summary>
	public static Button Btn(Transform parent, string name, UnityAction onClick = null, bool cooldown = false)
	{
		// Button is added with AddComponent, not Add, so its fields are not passed through Fill.
		// The listener is optional.
		var button = Img(parent, name).gameObject.AddComponent<Button>();
		if (onClick != null)
			button.onClick.AddListener(onClick);
		if (cooldown)
			Img(button.transform, "Cooldown").gameObject.AddComponent<btnCd>();
		return button;
	}

	public static StatBar Stat(Transform parent, string name)
	{
		// Fill and Fader span the bar's 200-unit width, while Icon is 20 wide.
		var bar = Ui<StatBar>(parent, name, 200, 20);
		bar.bar = Img(bar.transform, "Fill", 200);
		bar.fader = Img(bar.transform, "Fader", 200);
		bar.icon = Img(bar.transform, "Icon", 20);
		return bar;
	}

	public static Slider Slide(Transform parent, string name)
	{
		return Ui<Slider>(parent, name);
	}

	/// <summary>The canvas parts a player's abilities are wired to; buttons are made once per name.</summary>
	public class Hud
	{
		public Transform canvas, buttons, bars;
		public StatBar enemyHealth;
		/// <summary>
		/// Buttons are cached by name, so abilities that ask for the same name (for example "Fly"
		/// from MoveAbility and FlyAbility) share one button.
		/// </summary>
		readonly Dictionary<string, Button> made = new Dictionary<string, Button>();

		public Hud(Transform canvas)
		{
			this.canvas = canvas;
			buttons = Ui<RectTransform>(canvas, "MainButtons");
			bars = Ui<RectTransform>(canvas, "Bars");
			enemyHealth = Stat(canvas, "EnemyHealth");
		}

		public Button Button(string name, bool cooldown = false, Transform parent = null)
		{
			Button b;
			// The first request fixes the button's parent and cooldown overlay; later requests
			// with other arguments get the same cached button unchanged.
			if (!made.TryGetValue(name, out b))
				made[name] = b = Btn(parent ?? buttons, name, null, cooldown);
			return b;
		}
	}

	// ---- animals ----

	public static Type[] Kit(params object[] parts)
	{
		// Each part must be either a Type or a Type[]. Distinct keeps the first occurrence of each
		// type, so Kit(Walker, typeof(AttackAbility)) gives MoveAbility, PathFindAbility,
		// PeacefulAbility, Health, AttackAbility.
		return parts.SelectMany(p => p as Type[] ?? new[] { (Type)p }).Distinct().ToArray();
	}

	/// <summary>An animal (the player or a bot): a body with its rigidbody and collider, a model with
	/// animator and meshes, a front (mouth) and an around trigger, and each ability of kit on its own
	/// child, wired as the scripts expect; with a hud, player buttons and stat bars too.</summary>
	public static T Animal<T>(string name, Animal.Side side, float size, Vector3 pos, Hud hud, params Type[] kit) where T : Animal
	{
		var root = Obj(name, null, pos);
		var animal = Add<T>(root);
		animal.side = side;
		animal.size = size;
		Add<Rigidbody>(root).constraints = RigidbodyConstraints.FreezeRotation;
		Add<AudioSource>(root);
		// The collider is size × size × 1.5·size, raised by half a size so its bottom sits at the
		// root. For size 2 it is 2×2×3 and spans y from 0 to 2.
		Box(root, new Vector3(size, size, size * 1.5f), new Vector3(0, size / 2, 0));

		var model = Obj("Model", root.transform);
		Add<Animator>(model);
		// Two mesh variants are made and only the first stays active; CustomizeMeshAbillity
		// receives both.
		var meshes = new[] { Mesh(model.transform, "Mesh0").gameObject, Mesh(model.transform, "Mesh1").gameObject };
		meshes[1].SetActive(false);
		// The mouth sits at half height and 0.8 sizes forward. The front trigger is one size ahead
		// as a 1.2-size cube, and the around trigger is 4 × 2 × 4 sizes centred on the body.
		var mouth = Obj("Mouth", model.transform, new Vector3(0, size / 2, size * 0.8f)).transform;
		var front = Trigger(root.transform, "FrontTrigger", new Vector3(0, size / 2, size), Vector3.one * size * 1.2f);
		var around = Trigger(root.transform, "AroundTrigger", new Vector3(0, size / 2, 0), new Vector3(size * 4, size * 2, size * 4));
		var ages = Ages();
		var abilities = new List<Ability>();
		// Each ability gets its own child, named after its type. AddComponent(type) plus an
		// explicit Fill replaces the generic Add, which cannot take a runtime Type.
		foreach (Type type in kit)
		{
			var ab = (Ability)Obj(type.Name, root.transform).AddComponent(type);
			Fill(ab, type, 0);
			abilities.Add(ab);
		}
		// A second pass is needed because Wire receives the full list: FlyAbility's
		// abilitiesToDeactivate filters it.
		foreach (var ab in abilities)
		{
			string label = ab.GetType().Name;
			if (hud != null && ab is ActiveAbility active)
			{
				// The HUD button key is the ability's type name. The `is SuperAttackAbility` test
				// is also true for PoisonAttackAbility, so both get a cooldown overlay.
				active.button = hud.Button(label, ab is SuperAttackAbility);
				active.button.onClick.AddListener(active.Act);
				// The button's current image sprite (a blank Spr) is stored as the ability's own
				// button sprite.
				active.buttonSprite = active.button.GetComponent<Image>().sprite;
			}
			if (hud != null && ab is StatAbility stat)
				stat.statBar = Stat(hud.bars, label);
			// Wire runs after the first-pass button and stat-bar assignments, so GrabAbility's
			// case can read a button set there.
			Wire(ab, abilities, model.transform, mouth, front, around, meshes, ages, hud);
		}
		return animal;
	}

	static void Wire(Ability ab, List<Ability> all, Transform model, Transform mouth, PlayerTriggerCollider front,
		PlayerTriggerCollider around, GameObject[] meshes, List<Age> ages, Hud hud)
	{
		// Mask with the Ground and Obstacles bits, used by movement and climbing raycasts.
		int ground = 1 << Ground | 1 << Obstacles;
		// Without a HUD (bots) every button reference becomes null.
		GameObject hudButton(string name) => hud != null ? hud.Button(name).gameObject : null;
		// Six per-level values in steps. For example, levels(10, 5) gives 10, 15, 20, 25, 30, 35.
		float[] levels(float first, float step) => Enumerable.Range(0, 6).Select(i => first + i * step).ToArray();
		// Cases are tried in order and the first matching type wins, so a subclass takes its
		// base's case; PoisonAttackAbility gets the SuperAttackAbility wiring plus its own block.
		// Types with no case (Satiety, SprintAbility, RotateCamAbility and others) keep Fill's
		// defaults.
		switch (ab)
		{
			case FlyAbility fly:
				fly.trigger = around;
				fly.moveSpeed = 6;
				fly.flyButton = hudButton("Fly");
				fly.landButton = hudButton("Land");
				if (hud != null)
				{
					// In PlayerKit, MoveAbility is wired earlier and already asked for "Fly", so
					// these listeners attach to that same cached button.
					hud.Button("Fly").onClick.AddListener(fly.Activate);
					hud.Button("Land").onClick.AddListener(fly.Deactivate);
				}
				// "SprintAbility" is the same key the first pass uses for a SprintAbility's own
				// button, so both refer to one cached button.
				fly.sprintButton = hudButton("SprintAbility");
				if (hud != null)
				{
					// Up and Back are held (pointer down/up): FlyAbility.Up(bool), Back(bool).
					fly.controls = Ui<RectTransform>(hud.canvas, "FlyControls").gameObject;
					hud.Button("Up", false, fly.controls.transform);
					hud.Button("Back", false, fly.controls.transform);
				}
				// Depends on all abilities already existing, which the first loop in Animal
				// guarantees.
				fly.abilitiesToDeactivate = all.Where(a => a is JumpAbility || a is HuntAbility || a is SleepAbility || a is EatAbility).ToList();
				break;
			case WallMoveAbility wall:
				wall.checkLandTrigger = around;
				wall.raycastMask = ground;
				wall.moveSpeed = 3;
				wall.buttonFall = hudButton("FallOff");
				if (hud != null)
					hud.Button("FallOff").onClick.AddListener(wall.FallOff);
				break;
			case MoveAbility move:
				// On the ability's own object, so it enters the ground again when movement comes back.
				move.landTrigger = Trigger(move.transform, "LandTrigger", around.transform.localPosition, around.GetComponent<BoxCollider>().size);
				// The ability's object sits at its root's origin, so copying around's local
				// position puts LandTrigger where the around trigger is.
				move.layerMask = ground;
				move.rotateToGround = true;
				move.moveSpeed = 4;
				move.flyButton = hudButton("Fly");
				break;
			case Health health:
				health.attackedSound = Clip("attacked");
				health.deathSound = Clip("death");
				// Health and Endurance get 20 more per level.
				health.perLevelBonus = 20;
				break;
			case Endurance endurance:
				endurance.perLevelBonus = 20;
				break;
			case RegenerationAbility regen:
				regen.perLevelRegenerationSpeed = levels(0.5f, 0.5f);
				break;
			case AttackAbility attack:
				attack.trigger = front;
				attack.perLevelDamage = levels(10, 5);
				// Stays null for bots because hud is null.
				attack.enemyHealthBar = hud?.enemyHealth;
				break;
			case SuperAttackAbility super:
				// Its Update adds its activator while AttackAbility is active, so its object stays on.
				super.disableAbilityItself = false;
				super.triggerCollider = around;
				super.enemyHealthBar = hud?.enemyHealth;
				if (super is PoisonAttackAbility poison)
				{
					poison.triggerCollider = front;
					poison.PoisonParticle = Particles(model, "Poison");
				}
				break;
			case EatAbility eat:
				eat.trigger = front;
				eat.actionSound = Clip("eat");
				break;
			case GrabAbility grab:
				grab.triggerCollider = front;
				grab.mouth = mouth;
				// Reads grab.button as it stands after the first pass and leaves buttonImage null
				// when no button was set.
				grab.buttonImage = grab.button != null ? grab.button.GetComponent<Image>() : null;
				grab.grabSprite = Spr();
				grab.releaseSprite = Spr();
				grab.feedSprite = Spr();
				break;
			case JumpAbility jump:
				jump.perLevelMultiplier = levels(1, 0.2f);
				break;
			case HuntAbility hunt:
				hunt.trigger = front;
				// Animals are built on layer 0 (Obj's default), so this mask covers the other
				// animals.
				hunt.enemyMask = 1 << Default;
				hunt.huntRadius = 6;
				hunt.enemyHealthBar = hud?.enemyHealth;
				hunt.perLevelMultiplier = levels(0.1f, 0.1f);
				break;
			case FlightSpeedAbility speed:
				speed.perLevelSpeed = levels(1, 0.2f);
				break;
			case FlightVectorAbility vector:
				vector.perLevelVector = levels(30, 5);
				break;
			case SleepAbility sleep:
				sleep.triggerCollider = around;
				sleep.sleepSprite = Spr();
				break;
			case GetAllysAbility getAllys:
				getAllys.triggerCollider = around;
				break;
			case MakeChildAbility makeChild:
				makeChild.triggerCollider = around;
				// Same list instance that AgeAbility receives below, so these are the very Age
				// objects it holds.
				makeChild.adultAge = ages[1];
				makeChild.particle = Particles(model, "MakeChild");
				// The effect camera hangs under the model and starts inactive.
				makeChild.effectCamera = Obj("ChildCamera", model);
				Add<Camera>(makeChild.effectCamera);
				makeChild.effectCamera.SetActive(false);
				if (hud != null)
				{
					// The child timer bar goes directly on the canvas, not under Bars, and starts
					// hidden.
					makeChild.childsTimerBar = Stat(hud.canvas, "ChildsTimer");
					makeChild.childsTimerBar.gameObject.SetActive(false);
				}
				break;
			case SummonGhostAbility ghost:
				ghost.childPlayerAge = ages[0];
				break;
			case SinkAbility sink:
				sink.trigger = around;
				break;
			case WaterSurfAbility surf:
				// Both Water and Ground bits are set.
				surf.layerMask = 1 << Water | 1 << Ground;
				break;
			case PredatorAbility predator:
				predator.triggerCollider = front;
				break;
			case AgeAbility age:
				age.ages = ages;
				break;
			case CustomizeMeshAbillity mesh:
				mesh.meshes = meshes;
				mesh.root = model;
				break;
			case CustomizeMaterialAbility material:
				material.materials = new[] { Mat("Skin0"), Mat("Skin1"), Mat("Skin2") };
				material.root = model;
				break;
			case AgressiveAbility agressive:
				agressive.trigger = around;
				break;
			case AllyAbility ally:
				ally.triggerCollider = around;
				ally.allyDefenseRadius = 5;
				ally.allyDefenseMask = 1 << Default;
				break;
			case ChildAbility child:
				child.foodLayerMask = 1 << Default;
				break;
		}
	}

	/// <summary>
	/// The player's full ability set; its order is the order abilities are created and wired in.
	/// </summary>
	public static readonly Type[] PlayerKit = Kit(typeof(MoveAbility), typeof(Health), typeof(Satiety), typeof(Endurance),
		typeof(Sleepinness), typeof(RegenerationAbility), typeof(AttackAbility), typeof(SuperAttackAbility),
		typeof(PoisonAttackAbility), typeof(EatAbility), typeof(GrabAbility), typeof(JumpAbility), typeof(SprintAbility),
		typeof(FlightSpeedAbility), typeof(FlightVectorAbility), typeof(FlyAbility), typeof(HuntAbility), typeof(SleepAbility),
		typeof(GetAllysAbility), typeof(MakeChildAbility), typeof(SummonGhostAbility), typeof(SinkAbility),
		typeof(WaterSurfAbility), typeof(PredatorAbility), typeof(RotateCamAbility), typeof(AgeAbility),
		typeof(CustomizeMeshAbillity), typeof(CustomizeMaterialAbility));
	/// <summary>The player's kit with climbing (WallMoveAbility) as its move ability.</summary>
	public static readonly Type[] ClimberKit = PlayerKit.Select(k => k == typeof(MoveAbility) ? typeof(WallMoveAbility) : k).ToArray();
	/// <summary>
	/// Bot kits build on each other: Fighter adds AttackAbility to Walker, and Ally adds
	/// AllyAbility to Fighter.
	/// </summary>
	public static readonly Type[] Walker = Kit(typeof(MoveAbility), typeof(PathFindAbility), typeof(PeacefulAbility), typeof(Health));
	public static readonly Type[] Fighter = Kit(Walker, typeof(AttackAbility));
	public static readonly Type[] Ally = Kit(Fighter, typeof(AllyAbility));

	/// <summary>A bot prefab: an animal of the kit that is food when dead (Food of half its size) and
	/// is removed when it falls out of the world.</summary>
	public static Bot BotPrefab(string name, Animal.Side side, float size, string tag, params Type[] kit)
	{
		// Bots are built at the origin without a HUD, so all their button and bar references stay
		// null.
		var bot = Animal<Bot>(name, side, size, Vector3.zero, null, kit);
		bot.tag = tag;
		// A predator turns to the prey it reached, so its front trigger holds it.
		bot.mustLookOnTarget = kit.Contains(typeof(AgressiveAbility));
		// The kit must include Health, or this lookup is null. Health scales with size: the Bear
		// at size 3 gets 150.
		bot.GetComponentInChildren<Health>().maxValue = 50 * size;
		// The body left as food is half the animal's size, so the Bear yields food of size 1.5.
		Add<Food>(bot.gameObject).size = size / 2;
		Add<PositionControl>(bot.gameObject);
		Prefab(bot.gameObject);
		return bot;
	}

	/// <summary>A fruit prefab; with a flower mark, a flower whose CustomizeFlowerAbility picks its
	/// colour and food values.</summary>
	public static Food FoodPrefab(string name, float size, bool special = false, GameObject flowerMark = null)
	{
		// A cube of the given size on the Default layer, tagged "specialFood" or "food".
		var go = Block(name, null, Vector3.zero, Vector3.one * size, Default, special ? "specialFood" : "food");
		Add<Rigidbody>(go);
		Add<PositionControl>(go);
		var food = Add<Food>(go);
		food.size = size;
		food.isSpecial = special;
		if (flowerMark != null)
		{
			Add<Flower>(go).mapMark = flowerMark;
			var look = Add<CustomizeFlowerAbility>(go);
			look.parentTransform = go.transform;
			// Each tuple gives a material Petals0–2 its range, health and satiety values, in that
			// order.
			look.materials = new[] { (0.1f, 5f, 10f), (0.5f, 10f, 20f), (0.9f, 20f, 40f) }.Select((p, i) =>
				new MaterialProbability { material = Mat("Petals" + i), range = p.Item1, health = p.Item2, satiety = p.Item3 }).ToArray();
		}
		Prefab(go);
		return food;
	}

	public static GameObject MarkPrefab()
	{
		var mark = Obj("MapMark");
		// The mark is an empty root with a mesh child named "Icon".
		Mesh(mark.transform, "Icon");
		return Prefab(mark);
	}

	public static GameObject ParticlesPrefab(string name)
	{
		return Prefab(Particles(null, name).gameObject);
	}

	/// <summary>The camera of a shop item's mannequin; its first child is the mannequin's place.</summary>
	public static GameObject MannequinCameraPrefab()
	{
		// Place's offset (0, -1, 4) cancels the camera's (0, 1, -4), so when the camera is
		// unrotated it sits at the prefab root's origin, 4 units in front of the camera.
		var cam = Obj("MannequinCamera", null, new Vector3(0, 1, -4));
		Add<Camera>(cam);
		Obj("Place", cam.transform, new Vector3(0, -1, 4));
		return Prefab(cam);
	}
}
