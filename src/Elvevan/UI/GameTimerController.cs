/*
 * Treats the required Slider's value as a timer. While unpaused, each frame adds deltaTime times
 * timeScale, so a positive scale fills the slider and a negative one drains it. It starts paused.
 * AddTime fires TimerFullEvent or TimerEmptyEvent when a change lands the value on the max or min.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Elvevan.UI
{
    [RequireComponent(typeof(Slider))]
    public class GameTimerController : MonoBehaviour
    {
        public UnityEvent TimerFullEvent;
        public UnityEvent TimerEmptyEvent;
        private Slider slider;

        public float timeScale = 1;

        public bool isPaused = true;

        private void Awake()
        {
            slider = transform.gameObject.GetComponent<Slider>();
        }

        // Update is called once per frame
        void Update()
        {
            if (!isPaused && timeScale != 0) {
                AddTime(Time.deltaTime * timeScale);
            }
        }

        public void AddTime(float deltaTime) {
            float lastValue = slider.value;
            slider.value += deltaTime;

            // The Slider clamps its value, so once a bound is reached further additions change
            // nothing and no event repeats. For example, with max 10 at 9.5, adding 1 gives 10 and
            // fires TimerFullEvent, and adding again leaves 10 with no event.
            if (lastValue != slider.value) {
                if (IsTimerFull()) {
                    if (TimerFullEvent != null)
                        TimerFullEvent.Invoke();
                }else if (IsTimerEmpty()) {
                    if (TimerEmptyEvent != null)
                        TimerEmptyEvent.Invoke();
                }
            }
        }

        public bool IsTimerFull() {
            return slider.value == slider.maxValue;
        }

        public bool IsTimerEmpty()
        {
            return slider.value == slider.minValue;
        }


        public void StartTimer() {
            isPaused = false;
        }

        public void StopTimer() {
            isPaused = true;
        }

        public void SetTimeScale(float timeScale) {
            this.timeScale = timeScale;
        }

        public float getValue() {
            return slider.value;
        }

        /// <summary>
        /// Setting the value directly bypasses AddTime, so neither timer event fires even when a
        /// bound is reached.
        /// </summary>
        public void setValue(float value) {
            slider.value = value;
        }

        public float getMinValue()
        {
            return slider.minValue;
        }

        public void setMinValue(float value)
        {
            slider.minValue = value;
        }

        public float getMaxValue()
        {
            return slider.maxValue;
        }

        public void setMaxValue(float value)
        {
            slider.maxValue = value;
        }
    }
}
