/*
 * After Init, moves each frame along the given transform's forward vector at 25 units per second,
 * applied in its own local space. It destroys itself two seconds after Init.
 */
using UnityEngine;

public class Propeller : MonoBehaviour  {

	Transform myTransform;
	Transform playerTransform;

	void Start () {
	
	}


	public void Init(Transform pTransform)
	{
		myTransform = transform;
		myTransform.localScale = Vector3.one;
		playerTransform =   pTransform;
		Destroy(gameObject, 2);
	}

	void Update()
	{
		myTransform.Translate(playerTransform.forward * Time.deltaTime * 25);
	}
}
