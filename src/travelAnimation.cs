/*
 * Plays a sprite animation chosen by index: startingAnim runs once, then animation loops, and the
 * frame rate eases from startSpeed to idleSpeed while the sprite fades in. stopAnimation fades the
 * sprite out and then stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class travelAnimation : MonoBehaviour
{
	[System.Serializable]
	public class tAnim
	{
		public string name;
		public Sprite[] startingAnim;
		public Sprite[] animation;
		public float startSpeed;
		public Color color = Color.white;
		public float idleSpeed = 16;
		public float accelSpeed = 1;
	}
	public tAnim[] animations;
	private SpriteRenderer rend;

	private bool animating;
	private Sprite[] ca;
	private float counter;
	private float speed;
	private float startSpeed;
	private float accelSpeed;
	private float idleSpeed;
	private float accelTime;
	private int step;
	private int animNum;
	private float alpha;
	private bool stopping;
	private Color cc;
	
	void Start ()
	{
		rend = GetComponent<SpriteRenderer>();
	}

	
	void Update ()
	{
		if(animating)
		{
			if(!stopping)
			{
				// Alpha moves by one unit per second, so the fade in and the fade out each take
				// about a second.
				alpha += Time.deltaTime;
			}
			else
			{
				alpha -= Time.deltaTime;
				if(alpha <= 0)
				{
					rend.color = Color.clear;
					stopping = false;
					animating = false;
				}
			}
			alpha = Mathf.Clamp(alpha,0,1);
			
			rend.color = new Vector4(cc.r,cc.g,cc.b,alpha);
			// accelTime reaches 1 after idleSpeed/accelSpeed seconds: with the defaults of 16 and
			// 1, the full frame rate is reached after 16 seconds.
			accelTime += Time.deltaTime * accelSpeed/idleSpeed;
			speed = Mathf.Lerp(startSpeed,idleSpeed,accelTime);
			
			counter += Time.deltaTime * speed;
			if(counter >= 1)
			{
				// speed is in frames per second; counter is reset to 0 rather than reduced by 1,
				// so any excess is dropped.
				counter = 0;
				step ++;
				if(step >= ca.Length)
				{
					step = 0;
					ca = animations[animNum].animation;
				}
				rend.sprite = ca[step];
			}
		}
	}
	
	public void startAnimation(int num)
	{
		animNum = num;
		animating = true;
		// Clamped to a valid index for the lookups below.
		num = Mathf.FloorToInt(Mathf.Clamp(num,0,animations.Length - 1));
		ca = animations[num].startingAnim;
		speed = animations[num].startSpeed;
		startSpeed = speed;
		accelSpeed = animations[num].accelSpeed;
		idleSpeed = animations[num].idleSpeed;
		cc = animations[num].color;
		counter = 0;
		accelTime = 0;
		step = 0;
		rend.sprite = ca[step];
		alpha = 0;
		stopping = false;
	}
	
	public void stopAnimation()
	{
		stopping = true;
	}
	
}
