/*
 * Attaches a creature's child Ability components to it, indexes them by type, and forwards Unity
 * physics callbacks to the abilities listed as collision checkers. Awake finds the Animator,
 * AudioSource and Rigidbody, estimates a size from renderer bounds, then initializes abilities.
 * Each ability gets its animal reference, may receive values from a cloud sheet, and is indexed by
 * exact type. Every ability then runs AbilityAwake before any runs AbilityStart. Typed lookups use
 * the index first, then a linear scan whose hit is cached. Update keeps a map marker positioned
 * above the animal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Animal : MonoBehaviour {
	
	[Header("Использовать данные из облака (лист по имени + Abilities)")]
	public bool useCloudData = false;
	public Side side;
	[HideInInspector]
	public List<Ability> abilities;
	public AudioSource audioSource;
	public float size = 0;
	protected Dictionary<Type, Ability> abilitiesDictionary;
	[ColorBackground(ColorBackground.ColorType.DebugOnly)]
	public Animator animator;
	[HideInInspector]
	public Rigidbody rb;
	[ColorBackground(ColorBackground.ColorType.DebugOnly)]
	public List<Ability> collisionCheckers;
	public GameObject mapMark;

	Vector3 vecUp = Vector3.up;

	protected virtual void Awake() {
		animator = GetComponentInChildren<Animator>();
		audioSource = GetComponentInChildren<AudioSource>();
		rb = GetComponentInChildren<Rigidbody>();
		CalculateSize();
		InitializeAbilities();
	}

	protected virtual void CalculateSize() {
		// Only computed when size is left at zero and an animator exists. The bounds diagonals of
		// all renderers are summed, then scaled by the animator's x scale: diagonals of 2 and 3
		// with scale 0.5 give 2.5.
		if (size == 0 && animator != null) {
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach (Renderer r in renderers) {
				size += r.bounds.size.magnitude;
			}
			size *= animator.transform.localScale.x;
		}
	}

	protected virtual void InitializeAbilities() {
		collisionCheckers = new List<Ability>();
		abilities = new List<Ability>(GetComponentsInChildren<Ability>());
		foreach (Ability ab in abilities) {
			ab.animal = this;
		}

		// Cloud values are applied before AbilityAwake runs, so abilities see them during their
		// own setup; scene index 0 never loads them.
		if (Application.loadedLevel != 0 && useCloudData) {
			LoadCloudData();
		}
		abilitiesDictionary = new Dictionary<Type, Ability>();
		foreach (Ability ab in abilities) {
			// Only the first ability of each exact type is indexed; later duplicates are reachable
			// only through GetAbilities.
			if (!abilitiesDictionary.ContainsKey(ab.GetType())) {
				abilitiesDictionary.Add(ab.GetType(), ab);
			}
		}
		// Separate loops guarantee every AbilityAwake finishes before any AbilityStart begins.
		foreach (Ability ab in abilities) {
			ab.AbilityAwake();
		}
		foreach (Ability ab in abilities) {
			ab.AbilityStart();
		}
	}

	public T GetAbility<T>() where T : Ability {
		Ability ability;
		// Requires Awake to have run, since the dictionary is created there.
		if (abilitiesDictionary.TryGetValue(typeof(T), out ability)) {
			return ability as T;
		} else { // обычная процедура поиска
			foreach (Ability ab in abilities) {
				try {
					// A non-matching ability throws an invalid cast that the catch swallows. The
					// first subclass match is cached under typeof(T), so later calls skip the
					// scan.
					T needAbility = (T)ab;
					if (needAbility != null) {
						abilitiesDictionary.Add(typeof(T), needAbility); // добавляет для будущих вызовов
						return needAbility;
					}
				}
				catch (Exception) { }
			}
		}
		return null;
	}
	public Ability GetAbility(Type abilityType) {
		Ability ability;
		if (abilitiesDictionary.TryGetValue(abilityType, out ability)) {
			return ability;
		} else { // обычная процедура поиска
			foreach (Ability ab in abilities) {
				try {
					// The fallback matches an ability whose class declares abilityType as a nested
					// type, and caches that ability under abilityType.
					var types = new List<Type>(ab.GetType().GetNestedTypes());
					if(types.Contains(abilityType)) {
						abilitiesDictionary.Add(abilityType, ab);
						return ab;
					}
				}
				catch (Exception) {}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns every ability castable to T in list order, or an empty list.
	/// </summary>
	public List<T> GetAbilities<T>() where T : Ability {
		List<T> needAbilities = new List<T>();
		foreach (Ability ab in abilities) {
			try {
				T needAbility = (T)ab;
				if (needAbility != null) {
					needAbilities.Add(needAbility);
				}
			}
			catch (Exception) { }
		}
		return needAbilities;
	}

	protected virtual void Update() {
		if (mapMark != null) {
			mapMark.transform.position = transform.position + vecUp * 60;
			mapMark.transform.eulerAngles = VectorExtensions.Y(transform.eulerAngles);
		}
	}

	protected virtual void LoadCloudData() {
		// Without a balance sheet id, abilities keep their inspector values.
		if (LANRIDOR.GameManager.balanceSheetId == null)
			return;
		// The sheet name is the object name without "(Clone)" plus "Abilities", so "Wolf(Clone)"
		// reads "WolfAbilities". Rows are matched to abilities by GameObject name, and unmatched
		// rows are ignored.
		var abilitiesList = LANRIDORCloud.ReadSheet<CloudAbilitiesData>(LANRIDOR.GameManager.balanceSheetId, name.Replace("(Clone)", string.Empty) + "Abilities");
		if (abilitiesList != null) {
			foreach (CloudAbilitiesData cloudAbilityData in abilitiesList) {
				Ability ability = abilities.Find(o => o.name.Equals(cloudAbilityData.name));
				if (ability != null) {
					ability.ApplyCloudData(cloudAbilityData);
				}
			}
		} else {
			Debug.Log("Ошибка загрузки абилок из облака");
		}
	}

	protected virtual void OnDestroy() {
		if (mapMark != null) {
			Destroy(mapMark);
		}
	}
	
	#region коллайдеры
	// Don't forget to call base class version method if this animal has collision checking abilities, so it can check child ability methods like "AnimalOnCollisionEnter"
	protected virtual void OnCollisionEnter(Collision col) {
		// Null entries are skipped, so a destroyed checker left in the list does not stop dispatch
		// to the rest.
		for (int i = 0; i < collisionCheckers.Count; i++) {
			if (collisionCheckers[i] != null) {
				collisionCheckers[i].AnimalOnCollisionEnter(col);
			}
		}
	}
	protected virtual void OnCollisionStay(Collision col) {
		for (int i = 0; i < collisionCheckers.Count; i++) {
			if (collisionCheckers[i] != null) {
				collisionCheckers[i].AnimalOnCollisionStay(col);
			}
		}
	}
	protected virtual void OnCollisionExit(Collision col) {
		for (int i = 0; i < collisionCheckers.Count; i++) {
			if (collisionCheckers[i] != null) {
				collisionCheckers[i].AnimalOnCollisionExit(col);
			}
		}
	}
	protected virtual void OnTriggerEnter(Collider col) {
		for (int i = 0; i < collisionCheckers.Count; i++) {
			if (collisionCheckers[i] != null) {
				collisionCheckers[i].AnimalOnTriggerEnter(col);
			}
		}
	}
	protected virtual void OnTriggerStay(Collider col) {
		for (int i = 0; i < collisionCheckers.Count; i++) {
			if (collisionCheckers[i] != null) {
				collisionCheckers[i].AnimalOnTriggerStay(col);
			}
		}
	}
	protected virtual void OnTriggerExit(Collider col) {
		for (int i = 0; i < collisionCheckers.Count; i++) {
			if (collisionCheckers[i] != null) {
				collisionCheckers[i].AnimalOnTriggerExit(col);
			}
		}
	}
	#endregion

	public enum Side {
		Ally,
		Neutral,
		Enemie,
	}

	[Serializable]
	public class CloudAbilitiesData {
		public string name;
		public float baseLevel;
		public float perLevelBonus;
		public float regeneration;
		public float perLevelRegenerationBonus;
	}
}
