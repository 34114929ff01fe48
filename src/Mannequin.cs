/*
 * Builds shop preview copies of the player that render into a texture shown by a shop item's
 * image. The first call clones the player, strips its Player component and keeps the result as a
 * shared template; items without a mannequin clone that template, and items that have one reuse
 * it. Initialize moves renderers to the Shop layer, creates a 256x256 render texture for the
 * item's camera, destroys physics components and every ability except CustomizeAbillity, and only
 * then runs the base Awake. Update spins the model on unscaled time, so it keeps turning when the
 * time scale is zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LANRIDOR;

public class Mannequin : Animal
{
	/// <summary>
	/// Template shared by every shop item; later mannequins are clones of it.
	/// </summary>
	protected static Mannequin mainMannequin;
	public CustomizeAbillity mainCustomize;
	public RenderTexture texture;
	public new Camera camera;

	public static Mannequin CreateMannequin(ShopItem shopItem) {
		Mannequin mannequin;
		if (mainMannequin == null) {
			// AddComponent triggers this class's empty Awake, so no Animal setup happens yet.
			mannequin = new GameObject("Mannequin").AddComponent<Mannequin>();
			// The cloned player's own Awake sees the existing instance and disables itself before
			// its Player component is destroyed below.
			Player newPlayer = Instantiate(Player.Instance, mannequin.transform);
			newPlayer.transform.Set(mannequin.transform, false);
			newPlayer.transform.localScale = Vector3.one;
			mannequin.transform.localScale = Vector3.one;
			newPlayer.mapMark = null;
			DestroyImmediate(newPlayer);
			shopItem.mannequin = mannequin;
			mainMannequin = shopItem.mannequin;
		}
		else if (shopItem.mannequin == null) {
			mannequin = shopItem.mannequin = Instantiate(mainMannequin, shopItem.transform.position, Quaternion.identity);
		}
		else {
			mannequin = shopItem.mannequin;
		}

		// On an item's first call a camera is created from the prefab under the item, and the
		// camera's first child becomes the mannequin's anchor.
		if (shopItem.mannequinTarget == null) {
			shopItem.camera = Instantiate(GamePrefabs.Instance.mannequinCamera, shopItem.transform).GetComponent<Camera>();
			shopItem.mannequinTarget = shopItem.camera.transform.GetChild(0);
			shopItem.camera.transform.localPosition = shopItem.camera.transform.localPosition.YZ();
		}
		mannequin.transform.Set(shopItem.mannequinTarget, false, true);
		mannequin.transform.localScale = mainMannequin.transform.localScale;
		mannequin.camera = shopItem.camera;
		// Initialize runs on every call, including reused mannequins, and creates a new render
		// texture each time.
		mannequin.Initialize();

		if (shopItem.skinImage == null || mannequin.texture == null)
			Debug.Log(shopItem.name + shopItem.transform.parent.name + shopItem.transform.parent.parent.name);
		shopItem.skinImage.texture = mannequin.texture;
		return mannequin;
	}

	/// <summary>
	/// Left empty so Animal setup runs only when Initialize calls base.Awake on the stripped
	/// hierarchy.
	/// </summary>
	protected override void Awake() { }

	public void Initialize() {
		var renderers = GetComponentsInChildren<Renderer>(true);
		foreach (var r in renderers)
			r.gameObject.layer = LayerMask.NameToLayer("Shop");
		texture = new RenderTexture(256, 256, 16);
		camera.targetTexture = texture;
	
		List<UnityEngine.Object> destroyable = new List<UnityEngine.Object>();
		destroyable.AddRange(
			GetComponentsInChildren<Rigidbody>(true)
			);
		destroyable.AddRange(
			GetComponentsInChildren<Collider>(true)
			);
		List<Ability> leftAbilities = new List<Ability>(GetComponentsInChildren<Ability>(true));
		for (int i = 0; i < leftAbilities.Count; i++) {
			// Customize abilities are kept and pointed at this mannequin; i is decremented after
			// removal so the element that shifts into slot i is not skipped.
			if (leftAbilities[i] as CustomizeAbillity != null) {
				leftAbilities[i].animal = this;
				leftAbilities.RemoveAt(i);
				i--;
			}
		}
		destroyable.AddRange(leftAbilities.ToArray());
		foreach (var d in destroyable) {
			// Immediate destruction ensures the GetComponentsInChildren call in
			// InitializeAbilities no longer finds these components.
			DestroyImmediate(d);
		}
		base.Awake();
		animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		animator.SetFloat("moveForward", 1);
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Collision checkers are left empty; the dictionary keeps the first ability of each exact
	/// type, and every AbilityAwake runs before any AbilityStart.
	/// </summary>
	protected override void InitializeAbilities() {
		collisionCheckers = new List<Ability>();
		abilities = new List<Ability>(GetComponentsInChildren<Ability>(true));
		foreach (Ability ab in abilities) {
			ab.animal = this;
		}
		abilitiesDictionary = new Dictionary<Type, Ability>();
		foreach (Ability ab in abilities) {
			if (!abilitiesDictionary.ContainsKey(ab.GetType())) {
				abilitiesDictionary.Add(ab.GetType(), ab);
			}
		}
		foreach (Ability ab in abilities) {
			ab.AbilityAwake();
		}
		foreach (Ability ab in abilities) {
			ab.AbilityStart();
		}
	}

	private void OnEnable() {
		// Applies the spin and animation value as soon as the object is re-enabled, skipped when
		// the animator is not yet set.
		if (animator != null)
			Update();
	}

	protected override void Update() {
		// Turns 30 degrees per second of unscaled time, so after 12 seconds it has made one full
		// turn.
		transform.eulerAngles = Vector3.up * 30 * Time.unscaledTime;
		animator.SetFloat("moveForward", 0.3f);
	}
}
