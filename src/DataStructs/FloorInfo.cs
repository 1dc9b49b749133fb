/*
 * Grid size settings for a floor: tiles per side, tile size and edge values.
 */
using UnityEngine;

namespace DataStructs {
    public struct FloorInfo {
        public int tilePerSideHorizontal;
        public int tilePerSideVertical;
        public int tileSize;
        public int edgeValueHorizontal;
        public int edgeValueVertical;
    }
}
