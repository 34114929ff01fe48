/*
 * Lets an animal eat food that a shared trigger collider reports. CheckItem and UncheckItem track
 * the current food as items come and go. Act starts eating, and Update then consumes food every
 * frame and turns the eaten amount into health and satiety. Ate ends eating and rewards the
 * player.
 */
using UnityEngine;
using LANRIDOR;

public class EatAbility : ActiveAbility
{
    public PlayerTriggerCollider trigger;
    public Food food;
    public float eatSpeed = 10;
    public int specialFoodReward = 50;
	public bool isEating;
    private Health health;
    private Satiety satiety;

    public override void AbilityStart()
    {
        base.AbilityStart();
        health = GetAbility<Health>();
        satiety = GetAbility<Satiety>();

        trigger.itemCheckers.Add(this);
    }

    public override void Act()
    {
        if (food != null)
        {
            isEating = true;
            UIController.Instance.ResetProgressBar(buttonSprite, food.progress);
            animal.audioSource.PlayOneShot(actionSound);
        }
    }

    protected override void Update()
    {
        base.Update();
		if(food != null )
		{
			if(isEating) 
			{
				animal.animator.SetTrigger("eating");
				float prevValue = food.progress;
                // Eat is given this ability and a per-frame amount; with eatSpeed 10 at 60 frames
                // per second, each call requests about 0.167.
                float eatValue = food.Eat(this, eatSpeed * Time.deltaTime);
				// food is read again after Eat returns, before its restore values are used.
				if (food != null && eatValue > 0) {

					UIController.Instance.ShowProgress(buttonSprite, food.progress, 1f, false);
	                if (health != null)
	                {
	                    health.Value += eatValue * food.healthRestore;
	                }
	                if (satiety != null)
	                {
	                    // Satiety restore is a percentage of the maximum: eatValue 0.5,
	                    // satietyRestore 20 and maxValue 100 give 0.5 * 20 * 0.01 * 100 = 10.
	                    float restoreSatiety = eatValue * food.satietyRestore * 0.01f * satiety.maxValue;
	                    satiety.Value += restoreSatiety;
	                }
				}
			} 
		}
    }

    public void Ate(float size)
    {
        if (playerAbility)
        {
            // Special food pays specialFoodReward, which is 50 by default; any other food pays 25.
            GameManager.Instance.AddMoney(food.isSpecial ?specialFoodReward: 25);
            Mission.Progress(TaskType.Eat, 1);
        }
		isEating = false;
    }

    public override bool CheckItem(GameObject item)
    {
        bool result = false; 
		if(food == null)
        {
			isEating = false;
        }
        if (item != null)
        {
            
            if (item.CompareTag("food") || item.CompareTag("specialFood"))
            {
                AddActivator(item);
                // The newest qualifying item replaces the current food even if one is already
                // tracked.
                food = Food.Check(item);
                result = true;
            }
        }
        if (food == null)
        {
			isEating = false;
        }
        return result;
    }

    public override void UncheckItem(GameObject item)
    {
        if (RemoveActivator(item))
        {
            if(food != null && food.gameObject == item)
            {
                isEating = false;
                food = null;
            }

            // After the current item is lost, the first remaining collided object that qualifies
            // becomes the new food.
            foreach (GameObject go in trigger.collidedObjects)
            {
                if (go != null)
                {
                    if(CheckItem(go))
                    {
                        break;
                    }
                }
            }
        }
    }
}
