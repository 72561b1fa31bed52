using System;
using System.Threading;

namespace time
{
    /// <summary>
    /// Paces a work loop: call snooze() repeatedly; false means run the work now, true means one
    /// short sleep passed and the caller should call again.
    /// </summary>
    public class Sleepyhead
    {
        public int snoozeInterval { get; set; }
        public int alarmInterval { get; set; }
        private DateTime currentTime { get; set; }
        private DateTime nextAlarmTime { get; set; }
		
        public Sleepyhead(int snoozeInterval, int alarmInterval)
        {
            this.snoozeInterval = snoozeInterval;
            this.alarmInterval = alarmInterval;

            currentTime = System.DateTime.UtcNow;
            // Alarm starts at construction time, so the first snooze() returns false at once.
            nextAlarmTime = System.DateTime.UtcNow;
        }

        private int getMsUntilAlarm()
        {
            // Cast truncates fractions; with 2.7 ms left this gives 2.
            return (int)(nextAlarmTime - currentTime).TotalMilliseconds;
        }

        public bool snooze()
        {
            currentTime = System.DateTime.UtcNow;

            // if the alarm time passed
            if (currentTime >= nextAlarmTime)
            {
                // set the next alarm +alarmInterval from the last alarm, if it was not for more then alarmInterval, (catch up), 
                if ((currentTime - nextAlarmTime).TotalMilliseconds <= alarmInterval)
                    nextAlarmTime = nextAlarmTime.AddMilliseconds(alarmInterval);
                // else set it next +alarmInterval from now
                else
                    nextAlarmTime = currentTime.AddMilliseconds(alarmInterval);

                return false;
            }
            else
            {
                // if less then snoozeInterval left till next alarm, wake up at alarm time and snoozify
                if (getMsUntilAlarm() < snoozeInterval)
                {
                    // Sleeps exactly to the alarm so work starts on schedule rather than up to
                    // snoozeInterval late.
                    Thread.Sleep(getMsUntilAlarm());
                    nextAlarmTime = nextAlarmTime.AddMilliseconds(alarmInterval);
                    return false;
                }

                // else snooze the peanut cool
                else
                {
                    // Short steps keep each call brief, so the caller can react between sleeps.
                    Thread.Sleep(snoozeInterval);
                    return true;
                }
            }

        }
    }
}
