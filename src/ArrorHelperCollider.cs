/*
 * Turns the arror object's material blue when any collider enters this trigger; nothing sets it
 * back.
 */
using UnityEngine;

public class ArrorHelperCollider : MonoBehaviour
{
	public Light highligher;
	public GameObject arror;
	private Renderer _render;

	// Use this for initialization
	void Start ()
	{
		// The renderer is cached once, so arror must be assigned before Start runs.
		_render = arror.GetComponent<Renderer>();

	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnTriggerEnter(Collider other) {
		_render.material.color = Color.blue;
	}
}
