/*
 * Fires _Event repeatedly while a pointer is held. Pointer down starts a coroutine that invokes
 * the event at once and then after each interval. Pointer up or destruction stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class RepeatButtonManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	// The function is called at configured time delay
	public float _RepeatInterval = 0.1f;
	public bool _RepeatAcceleration;
	public UnityEvent _Event;

	float repeat_speed;
	bool is_repeat;

	public void OnPointerDown(PointerEventData eventData)
	{
		if(!is_repeat)
		{
			is_repeat = true;
			repeat_speed = _RepeatInterval;
			StartCoroutine("OnRepeat");
		}
	}

	IEnumerator OnRepeat()
	{
		while (true)
		{
			_Event.Invoke();

			// Acceleration shortens the wait by 10% per tick until it reaches 0.02 s or below.
			// Starting from 0.1 s, that takes 16 ticks.
			if(_RepeatAcceleration && repeat_speed > 0.02f)
			{
				repeat_speed *= 0.9f;
			}

			yield return new WaitForSeconds(repeat_speed);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		is_repeat = false;
		StopCoroutine("OnRepeat");
	}

    private void OnDestroy()
    {
		StopCoroutine("OnRepeat");
	}
}
