using System;
using NaughtyAttributes;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class AchievementThrower {
    /// <summary>
    /// Container class that stores relevant information about each Steam Achievement.
    /// There are fields to bind this achievement to a certain data value. 
    /// </summary>
    public class AggroAchievement {
        public string id;
        public int currentValue;
        public int goalValue;
        public Enum progressId;
    }

    /// <value>Property <c>achievements</c> A list of all achievements that can be granted. </value>
    public static List<AggroAchievement> achievements;
}
