/*
 * A 2D trigger zone that calls OnTrigger on each listed agent when a collider enters, then
 * destroys its GameObject.
 */
using UnityEngine;

public class Area : MonoBehaviour
{
	public IAreaAgent[] agents;
	private BoxCollider2D boxCollider;

	private void Awake()
	{
		boxCollider = GetComponent<BoxCollider2D>();
	}

	/// <summary>
	/// Depends on Awake having already cached the collider.
	/// </summary>
	public void SetSize(float width, float height)
	{
		boxCollider.size = new Vector2(width, height);
	}

	void OnTriggerEnter2D()
	{
		foreach (IAreaAgent agent in agents)
		{
			agent.OnTrigger();
		}

		Destroy(gameObject);
	}
}
