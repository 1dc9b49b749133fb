/*
 * Inspector-editable settings for a monster: AI type, waypoint-use mode and waypoint transforms.
 */
using System;
using UnityEngine;

namespace DataStructs {
    [Serializable]
    public struct MonsterInfoStruct {
        public GlobalEnum.MonsterAIType aiType;
        public GlobalEnum.MonsterWaypointListType waypointListType;
        public Transform[] waypointRefList;
    }
}
