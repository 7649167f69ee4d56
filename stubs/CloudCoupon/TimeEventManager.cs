// Stand-in for the timed-event service: reports the events running today from its own list, each once per user per run.
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataServerEvent
{
    public class Comp
    {
        public int compIdx;
        public int compCnt;
        public string compDesc;
    }

    public string evtName;
    public List<Comp> compList = new List<Comp>();
}

public class TimeEventManager : MonoBehaviour
{
    // Each event's run (first and last day) containing the given day, or null when none does.
    class TimedEvent
    {
        public string id;
        public string name;
        public Func<DateTime, DateTime[]> run;
        public int gems;
    }

    static readonly TimedEvent[] events =
    {
        new TimedEvent { id = "monthly", name = "Monthly gift", gems = 100,
            run = d => new[] { new DateTime(d.Year, d.Month, 1), new DateTime(d.Year, d.Month, 1).AddMonths(1).AddDays(-1) } },
    };

    public Action<DataServerEvent> OnHasEvent;

    public void CheckEvent()
    {
        DateTime today = DateTime.Today;
        foreach (TimedEvent e in events)
        {
            DateTime[] run = e.run(today);
            if (run == null)
            {
                continue;
            }
            string claimedKey = "StandIn.TimeEvent." + e.id + "." + run[0].ToString("yyyyMMdd");
            if (PlayerPrefs.GetInt(claimedKey, 0) == 1)
            {
                continue;
            }
            PlayerPrefs.SetInt(claimedKey, 1);
            PlayerPrefs.Save();
            var data = new DataServerEvent { evtName = e.name };
            data.compList.Add(new DataServerEvent.Comp { compIdx = 0, compCnt = e.gems, compDesc = e.gems + " gems" });
            Debug.Log("[TimeEvent] " + e.name + " is running until " + run[1].ToString("yyyy-MM-dd"));
            if (OnHasEvent != null)
            {
                OnHasEvent(data);
            }
        }
    }
}
