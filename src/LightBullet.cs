using UnityEngine;

/// <summary>
/// Passes its trigger events to sun, so the bullet's collider acts as the sun's hit area.
/// </summary>
public class LightBullet : MonoBehaviour
{
	public Sun sun;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	// 当たり判定
	void OnTriggerStay2D( Collider2D collider )
	{
		sun.exeOnTriggerStay2D( collider );
	}

	void OnTriggerExit2D( Collider2D collider )
	{
		sun.exeOnTriggerExit2D( collider );
	}
}
