/*
 * A manual stopwatch: AddTime adds Time.deltaTime each time it is called, IsTimeUp reports once
 * the sum reaches the duration, and Reset zeroes the sum. The active flag is only stored and read
 * back; it does not stop AddTime.
 */
using UnityEngine;

public class TimedTask2 {

    private float duration;
    private float timeSum;
    private bool active = true;

    public TimedTask2(bool _active ,float _duration)
    {
        active = _active;
        duration = _duration;
    }

    public void AddTime()
    {
        timeSum += Time.deltaTime;
    }

    public bool IsTimeUp()
    {
        if (timeSum >= duration)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Reset()
    {
        timeSum = 0;
    }

    public void SetDuration(float _duration)
    {
        duration = _duration;
    }

    public float GetDuration()
    {
        return duration;
    }

    public float GetTime()
    {
        return timeSum;
    }

    public void SetActive(bool _active)
    {
        active = _active;
    }

    public bool GetActive()
    {
        return active;
    }
}
