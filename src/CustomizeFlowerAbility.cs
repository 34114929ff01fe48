/*
 * Gives a flower a random material from a table of thresholds, along with the matching food
 * values. AbilityAwake gathers the Food and every renderer (inactive ones included) under
 * parentTransform, then makes the first pick. Set calls AbilityAwake itself if the renderers were
 * never gathered.
 */
using UnityEngine;
public class CustomizeFlowerAbility : CustomizeAbillity
{
	public Transform parentTransform;
	public MaterialProbability[] materials;
	public Food flowerFood;
	private Renderer[] renderers;
	
	public override void AbilityAwake()
	{
		base.AbilityAwake();
		if(parentTransform != null)
		{
			flowerFood = parentTransform.GetComponentInChildren<Food>();
			renderers = parentTransform.GetComponentsInChildren<Renderer>(true);
			totalObjects = materials.Length;
			SetPubl();
		}
	}
	
	protected override void Set()
	{
		if(renderers == null)
			AbilityAwake();
		int count = materials.Length;
		int badnessIterator = 0;
		if(count > 0 && renderers != null && renderers.Length > 0)
		{
			if(count == 1)
			{
				selected = 0;
			}
			else
			{
				do
				{
					float r = Random.Range(0f, 1000f)*0.001f;
					float max = 0;
					// Picks the entry with the largest range not above r. For example, ranges 0,
					// 0.5 and 0.8 with r = 0.6 give index 1. An entry whose range is 0 is never
					// picked here.
					for (int i = 0; i < count; i++)
					{
						if (r >= materials[i].range && materials[i].range > max)
						{
							max = materials[i].range;
							selected = i;
						}
					}
					badnessIterator++;
					// From the third draw on, index 0 is forced, so the loop ends even if no range
					// fit.
					if (badnessIterator >= 3)
					{
						selected = 0;
					}
				} while (selected < 0);
			}
			Material nMat = materials[selected].material;
			// Assigning sharedMaterial gives every renderer the same material without creating a
			// copy per renderer.
			foreach(Renderer r in renderers)
				r.sharedMaterial = nMat;
			if(flowerFood)
			{
				flowerFood.satietyRestore = materials[selected].satiety;
				flowerFood.healthRestore = materials[selected].health;
			}
		}
	}
	public void SetPubl()
	{
		Set();
	}
}
