/*
 * Read-only value pairing a world position with a direction; both are set only by the
 * constructors, and the copy constructor duplicates another waypoint field by field.
 */
using UnityEngine;

namespace DataStructs
{
    public struct Waypoint
    {
        //vars
        private Vector3 _position;
        private GlobalEnum.DirectionEnum _direction;

        //init
        public Waypoint(Waypoint waypoint)
        {
            _position = waypoint.Position;
            _direction = waypoint.Direction;
        }

        public Waypoint(Vector3 position, GlobalEnum.DirectionEnum direction)
        {
            _position = position;
            _direction = direction;
        }

        //properties
        public Vector3 Position
        {
            get { return _position; }
        }

        public GlobalEnum.DirectionEnum Direction
        {
            get { return _direction; }
        }
    }
}
