//	makes an imported waterfall mesh spin about its Y axis
//	and bob up and down
//	note: if the waterfall is moved vertically, has to be halted
//	and the transform position reset, as the piece is translating in TWO axes now

using UnityEngine;

public class Spin : MonoBehaviour 
{
	Vector3 pos1;
	Vector3 pos2;

	Vector3 offset1;
	Vector3 offset2;
	
	Vector3 moveTo;
	Vector3 moveFrom;
	
	float startTime;
	float journeyLength;
	
	public float speed = 10;
	public float speedbob = 0.01f;
	float smoothTime = 0.5f;
	Vector3 velocity = Vector3.zero;

	void Start()
	{
		// The bob spans 1/80 unit (0.0125) below and above the start position, 0.025 end to end.
		offset1 = Vector3.down/80;
		offset2 = Vector3.up/80;
		
		pos1 = this.transform.position + offset1;
		pos2 = this.transform.position + offset2;
		
		moveTo = pos1;
		moveFrom = pos2;
		
		startTime = Time.time;
    	journeyLength = Vector3.Distance(moveFrom, moveTo);
	}
	
	void Update()
	{
		//	spin the waterfall's vertical axis
		transform.Rotate(Vector3.up, speed * Time.deltaTime);
		
		// Horizontal movement by anything else re-centres both bob ends on the current position.
		if(pos1.x != transform.position.x || pos1.z != transform.position.z)
		{
			pos1 = this.transform.position + offset1;
			pos2 = this.transform.position + offset2;
			
			moveTo = pos1;
			moveFrom = pos2;
			
    		journeyLength = Vector3.Distance(moveFrom, moveTo);
		}
		
		// On reaching the lower end, restart the clock and head for the upper end.
		if(transform.position == moveTo && moveTo == pos1)
		{	
			startTime = Time.time;
			moveFrom = pos1;
			moveTo = pos2;
			
			journeyLength = Vector3.Distance(moveFrom, moveTo);
		}
		// Checked after the block above has switched moveTo to pos2, while the position is still
		// pos1, so only one swap fires per frame.
		if(transform.position == moveTo && moveTo == pos2)
		{	
			startTime = Time.time;
			moveFrom = pos2;
			moveTo = pos1;
			
    		journeyLength = Vector3.Distance(moveFrom, moveTo);
		}

		
		// Elapsed seconds serve directly as the fraction, so each leg lasts one second; Slerp
		// clamps at 1, holding the position on moveTo until a swap.
		float distCovered = (Time.time - startTime) * 1f;
		float fracJourney = distCovered;
		
		transform.position = Vector3.Slerp(moveFrom, moveTo, fracJourney);
	}
}
