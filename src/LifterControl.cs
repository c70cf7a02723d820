/*
 * Moves target up or down each frame from a slider centred at 0.5, and fails the level when this
 * object enters a Floor trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifterControl : MonoBehaviour 
{
	public Transform target;
	public Slider Control;
	bool isPressed = true;

	void Update()
	{
		if(isPressed)
		{
			// Above 0.5 raises target and below lowers it, while exactly 0.5 holds. It moves 2
			// units per second between local heights 0.2 and 6, checked before each step.
			if(Control.value > .5f)
			{
				if(target.localPosition.y < 6f)
				{
					target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y + 2f * Time.smoothDeltaTime, target.localPosition.z);
				}
			}
			else if(Control.value < .5f)
			{
				if(target.localPosition.y > 0.2f)
				{
					target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y - 2f * Time.smoothDeltaTime, target.localPosition.z);
				}
			}
		}
	}

	public void ObjectResseter(bool state)
	{
		if(state)
		{
			isPressed = true;
		}
		else
		{
			isPressed = false;
			// Recentring the slider keeps target still once input is switched back on.
			Control.value = .5f;
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.tag=="Floor")
			GameManager.Instance.GameOver();
	}
}
