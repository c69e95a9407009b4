/*
 * Sizes and places up to five BoxCollider2D boundaries around the playing field from a floor
 * height and a field width: two walls, a floor, a floor trigger and a ceiling. UpdateColliders
 * caches the floor height and half the width, then lays out the colliders by setting only their
 * size and offset, so their transforms stay put. Any collider that is unassigned is skipped.
 */
using UnityEngine;

namespace Assets.Scripts.Screens.LevelScreen
{
    public class LevelScreenBoundaries : MonoBehaviour
    {

        public float Thickness = 0.2f;

        public float WallOffsetFromField = 0.4f;
        public float PlayableHeight = 20;

        public BoxCollider2D LeftWall;
        public BoxCollider2D RightWall;

        public BoxCollider2D Floor;
        public BoxCollider2D FloorTrigger;
        public BoxCollider2D Ceiling;

        private float _cachedFloorHeight;
        private float _cachedHalfFieldWidth;

        /// <summary>
        /// Example with the defaults: floorHeight -3.3 and fieldWidth 9.47 give a half width of
        /// 4.735, so the left wall's centre x is -4.735 - 0.4 - 0.1 = -5.235 and its centre y is
        /// -3.3 + 10 = 6.7.
        /// </summary>
        public void UpdateColliders(float floorHeight, float fieldWidth)
        {
            _cachedFloorHeight = floorHeight;
            _cachedHalfFieldWidth = fieldWidth / 2f;

            UpdatePositions();
        }

        private void UpdatePositions()
        {
            if (LeftWall != null)
            {
                LeftWall.size = new Vector2(Thickness, PlayableHeight);
                LeftWall.offset = new Vector2(-_cachedHalfFieldWidth - WallOffsetFromField - Thickness / 2f, _cachedFloorHeight + PlayableHeight / 2f);
            }
            if (RightWall != null)
            {
                RightWall.size = new Vector2(Thickness, PlayableHeight);
                RightWall.offset = new Vector2(_cachedHalfFieldWidth + WallOffsetFromField + Thickness / 2f, _cachedFloorHeight + PlayableHeight / 2f);
            }

            if (Floor != null)
            {
                // The floor reaches the outer edges of both walls and is twice Thickness tall,
                // centred Thickness below the floor line, so its top edge lies exactly at the
                // floor height; the trigger uses the same box.
                Floor.size = new Vector2((_cachedHalfFieldWidth + Thickness + WallOffsetFromField) * 2f, Thickness * 2f);
                Floor.offset = new Vector2(0, _cachedFloorHeight - Thickness);
            }
            if (FloorTrigger != null)
            {
                FloorTrigger.size = new Vector2((_cachedHalfFieldWidth + Thickness + WallOffsetFromField) * 2f, Thickness * 2f);
                FloorTrigger.offset = new Vector2(0, _cachedFloorHeight - Thickness);
            }
            if (Ceiling != null)
            {
                Ceiling.size = new Vector2((_cachedHalfFieldWidth + Thickness + WallOffsetFromField) * 2f, Thickness);
                // The ceiling's bottom edge sits at the floor height plus PlayableHeight, exactly
                // where the walls end.
                Ceiling.offset = new Vector2(0, _cachedFloorHeight + PlayableHeight + Thickness / 2f);
            }
        }
    }
}
