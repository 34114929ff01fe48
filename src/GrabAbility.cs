/*
 * Lets an animal pick up food in its mouth and drop it again, or feed it to nearby children.
 * CheckItem remembers food no bigger than the animal and collects active children. Act switches
 * between holding that food at the mouth as a kinematic trigger and releasing it back to physics.
 * While the animal carries food, attacking is blocked and the button sprite shows either release
 * or feed, depending on whether an active child is near. UncheckItem forgets food and children
 * that leave and looks for a replacement among the objects still in the trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GrabAbility : ActiveAbility
{
    [Header("Grab")]
    public PlayerTriggerCollider triggerCollider;

    [ColorBackground(ColorBackground.ColorType.ModelDependent)]
    public Transform mouth;
    public Image buttonImage;

    public Sprite grabSprite;
    public Sprite releaseSprite;
    public Sprite feedSprite;

    private EatAbility eatAbility;
    private AttackAbility attackAbility;
    private MakeChildAbility makeChildAbility;
    private List<ChildAbility> childs = new List<ChildAbility>();

    [HideInInspector]
    public Food food;
    [HideInInspector]
    public Food foodInMouth;

    private Rigidbody foodRigidbody;

    public override void AbilityStart()
    {
        base.AbilityStart();

        eatAbility = GetAbility<EatAbility>();
        attackAbility = GetAbility<AttackAbility>();
        triggerCollider.itemCheckers.Add(this);
        
        makeChildAbility = GetAbility<MakeChildAbility>();
        // Animals that can have children start with a fresh child list.
        if(makeChildAbility != null)
        {
            childs = new List<ChildAbility>();
        }
    }

    public override void Act()
    {
        base.Act();
        if (foodInMouth == null)
        {
            if (food != null)
            {
                foodInMouth = food;
                if(attackAbility != null)
                {
                    // Attacking is blocked while carrying; the release, Update and UncheckItem
                    // lift the block once the mouth is empty.
                    attackAbility.AddDeactivator(this);
                    if(attackAbility.enemyHealthBar != null)
                    {
                        attackAbility.enemyHealthBar.gameObject.SetActive(false);
                    }
                }
                // The food is snapped to the mouth's origin and rotation and then follows the
                // mouth as its child.
                foodInMouth.transform.parent = mouth;
                foodInMouth.transform.localPosition = Vector3.zero;
                foodInMouth.transform.localRotation = Quaternion.identity;
                foodRigidbody = foodInMouth.GetComponent<Rigidbody>();
                if (foodRigidbody)
                {
                    // Kinematic and without gravity, the body stays in place at the mouth instead
                    // of falling.
                    foodRigidbody.isKinematic = true;
                    foodRigidbody.useGravity = false;
                }
                foodInMouth.SetTrigger(true);
                if (playerAbility)
                {
                    buttonImage.sprite = releaseSprite;
                }
            }
        }
        else
        {
            
            if (playerAbility)
            {
                buttonImage.sprite = grabSprite;
                if(makeChildAbility != null)
                {
                    // For the player, feeding with a child near moves the food far below the scene
                    // (y = -9999) and calls the child-making ability's Fed; otherwise the food is
                    // just dropped.
                    if (childs.Count > 0)
                    {
                        foodInMouth.transform.position = Vector3.down*9999;
                        makeChildAbility.Fed();
                    }
                }
            }
            // The release steps also run after feeding, so the moved food is unparented and gets
            // its physics back.
            foodInMouth.SetTrigger(false);
            foodInMouth.transform.parent = null;
            if(attackAbility != null)
                attackAbility.RemoveDeactivator(this);
            if (foodRigidbody)
            {
                foodRigidbody.isKinematic = false;
                foodRigidbody.useGravity = true;
            }
            foodInMouth = null;

            // After a release, the first object still in the trigger that CheckItem accepts
            // becomes the next target.
            foreach (GameObject go in triggerCollider.collidedObjects)
            {
                if(CheckItem(go))
                {
                    break;
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        // On each frame with an empty mouth, the attack block is lifted again.
        if (foodInMouth == null)
        {
            if(attackAbility != null)
                attackAbility.RemoveDeactivator(this);
        }
        else
        {
            bool activeChilds = false;
            // Destroyed children are removed in place, and i is stepped back so the element that
            // moves into slot i isn't skipped.
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i] == null)
                {
                    childs.RemoveAt(i);
                    i--;
                }
                else
                {
                    if (childs[i].active)
                    {
                        activeChilds = true;
                    }
                }
            }
            // The feed sprite shows only for animals that can have children, and only while at
            // least one tracked child is active.
            if(makeChildAbility != null && activeChilds)
            {
                buttonImage.sprite = feedSprite;
            }
            else
            {
                buttonImage.sprite = releaseSprite;                
            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        if(item != null && item.CompareTag("food"))
        {
            // Only one food is remembered; another food item arriving while one is set is added as
            // an activator without replacing it. Food bigger than the animal is rejected.
            if (food == null)
            {
                food = Food.Check(item);
                if (food == null || food.size > animal.size)
                {
                    food = null;
                    return false;
                }
            }
            AddActivator(item);
        }
        else if (item != null && item.CompareTag("ally"))
        {
            Animal anim = item.GetComponent<Animal>();
            if(anim != null)
            {
                ChildAbility child = anim.GetAbility<ChildAbility>();
                // Children whose object is inactive are not tracked; a child that enters again is
                // added to the list again.
                if (child != null && child.gameObject.activeSelf)
                {
                    childs.Add(child);
                }
            }
        }
        return base.CheckItem(item);
    }


    public override void UncheckItem(GameObject item)
    {
        if (item.CompareTag("ally"))
        {
            Animal anim = item.GetComponent<Animal>();
            if (anim != null)
            {
                ChildAbility child = anim.GetAbility<ChildAbility>();
                if (child != null)
                {
                    childs.Remove(child);
                }
            }
        }
        // When any activator leaves while food is set, food is cleared, not only when the food
        // object itself leaves, and a replacement is sought among the objects still in the
        // trigger.
        if (RemoveActivator(item))
        {
            if(food == null)
                return;
		    if(playerAbility)
            {
		        buttonImage.sprite = grabSprite;
			}
            food = null;
            foreach (GameObject go in triggerCollider.collidedObjects)
            {
                if (CheckItem(go))
                {
                    break;
                }
            }
        }
        if (foodInMouth == null && attackAbility != null)
        {
            attackAbility.RemoveDeactivator(this);
        }
        base.UncheckItem(item);
    }
}
