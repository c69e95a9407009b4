/*
 * Spins a wheel of tiles with a 2D rigidbody and reports to LuckyWheelController the tile under
 * the pointer once it stops. SetUp creates one tile per entry in tiles, each turned by an equal
 * angle step, and stores them in fields. RotateWheel adds the rigidbody on first use and applies a
 * random impulse torque. While spinning, Update maps the z rotation to a tile index each frame,
 * pulls a slow wheel toward the tile centre, tilts the pointer near tile borders and hands over
 * the reward when the wheel has nearly stopped. SetUp has to run before a spin, since Update
 * divides by fields.Length.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Objects.LuckyWheel;
using Assets.Scripts.Windows.LuckyWheel;

public class WheelControler : MonoBehaviour
{
    public GameObject tilePrefab;
    public LuckyWheelController controller;
    [SerializeField]
    public WheelTileInfo[] tiles;
    public WheelTile[] fields;

    public RectTransform parent;

    public float offsetSetUp = 0.0f;
    public RectTransform top;
    public RectTransform Pointer;
    bool _start = false;
    new Rigidbody2D rigidbody2d;
    public float speed = 30;
    public float drag = -30;

    private void Update()
    {

        if (_start)
        {
            // Integer division: 12 fields give 30 degrees per tile, and a count that does not
            // divide 360 is rounded down.
            float fieldAngle = 360 / fields.Length;
            // The half-tile shift puts index boundaries at tile edges. For example, 12 fields and
            // z = 100 give 115 / 30 = 3.83, so index 3 and result 0.83, the position inside the
            // tile.
            float currentRotation = transform.rotation.eulerAngles.z + (fieldAngle / 2.0f);
            // eulerAngles.z lies in [0, 360), so one subtraction brings the shifted angle back
            // into range.
            currentRotation = (currentRotation > 360.0f) ? currentRotation - 360.0f : currentRotation;
            currentRotation = currentRotation / fieldAngle;
            int tileIndex = Mathf.FloorToInt(currentRotation);
            float result =  currentRotation - tileIndex;
            tileIndex = tileIndex % fields.Length;

            // Below 60 degrees per second, a torque proportional to result - 0.5 pulls the wheel
            // toward the tile centre; with the negative default drag, the torque opposes the
            // offset. Below 30, angular drag also grows each frame by the frame time, so the wheel
            // comes to rest.
            if(Mathf.Abs(rigidbody2d.angularVelocity) < 60.0f)
            {
              float distanceToCenter = result - 0.5f;
              rigidbody2d.AddTorque(drag*100.0f*Time.deltaTime*distanceToCenter, ForceMode2D.Force);

              if(Mathf.Abs(rigidbody2d.angularVelocity) < 30.0f)
                rigidbody2d.angularDrag += Time.deltaTime;
            }

            if(Pointer)
            {
              // The pointer stays upright within PointerSpace of the centre and tilts linearly
              // toward PointerMaxAngle at the edge. For example, result 0.85 gives (0.35 - 0.1) /
              // 0.4 * 30 = 18.75 degrees.
              float distanceOutsideBand = Mathf.Max(0, Mathf.Abs(result - 0.5f) - PointerSpace);
              float angle = Mathf.Lerp(0, PointerMaxAngle, (distanceOutsideBand / (0.5f-PointerSpace) ));
              // The tilt direction is updated only while the pointer is upright, so it keeps its
              // side through a border crossing.
              if(angle == 0)
                pointerSign = -1.0f*Mathf.Sign(rigidbody2d.angularVelocity);
              Pointer.rotation = Quaternion.Euler(0,0,angle*pointerSign);
            }

            // Below 0.2 degrees per second the spin counts as finished, and the reward is reported
            // once.
            if(Mathf.Abs(rigidbody2d.angularVelocity) < 0.2f)
            {
              controller.GetReward(tiles[tileIndex]);
              _start = false;
            }
        }
    }

    [ContextMenu("Start")]
    public void RotateWheel()
    {
        if (top != null)
        {
            parent.position = top.position;
        }

        if (rigidbody2d == null)
        {
            // Created on the first spin with no gravity and a frozen position, so the wheel can
            // only rotate.
            rigidbody2d = gameObject.AddComponent<Rigidbody2D>();
            rigidbody2d.gravityScale = 0;
            rigidbody2d.angularDrag = 0.75f;
            rigidbody2d.constraints = RigidbodyConstraints2D.FreezePosition;
        }

        // The impulse is between half and full speed. Angular drag is reset because Update raises
        // it while the wheel settles.
        rigidbody2d.AddTorque(speed * Random.Range(0.5f, 1.0f), ForceMode2D.Impulse);
        rigidbody2d.angularDrag = 0.75f;
        _start = true;
    }

    /// <summary>
    /// Tiles made by the DebugShow context-menu command, kept so DebugClear can destroy them.
    /// </summary>
    WheelTile[] debug = new WheelTile[0];
    [ContextMenu("DebugShow")]
    void SetUpDebug()
    {
        ClearDebug();
        var loclist = new List<WheelTile>();
        if (tilePrefab)
        {
            var fieldAngle = 360 / tiles.Length;
            for (int i = 0; i < tiles.Length; i++)
            {
                var field = GameObject.Instantiate<GameObject>(tilePrefab, Vector3.zero, parent.rotation, parent);

                var loc = field.GetComponent<WheelTile>();
                loc.SetUp(tiles[i], controller);

                loclist.Add(loc);

                loc.rectTransform.pivot = new Vector2(0.5f, 0);
                loc.rectTransform.anchoredPosition = new Vector2(0.5f, 0.5f);
                loc.rectTransform.rotation = Quaternion.Euler(0, 0, -1 * (i * fieldAngle) + offsetSetUp);
                loc.rectTransform.localScale = Vector3.one;
                loc.gameObject.name = "Tile" + i;
            }
        }
        debug = loclist.ToArray();
    }

    [ContextMenu("DebugClear")]
    void ClearDebug()
    {
        if (debug.Length > 0)
        {
            foreach (WheelTile loc in debug)
            {
                DestroyImmediate(loc.gameObject);
            }
        }
        debug = new WheelTile[0];
    }

    [ContextMenu("FreeSpin")]
    void FreeSpinRoll()
    {
        EndOnPosition(11);
    }
    [ContextMenu("RareCard")]
    void RareCardRoll()
    {
        EndOnPosition(5);
    }
    [ContextMenu("CommonCard")]
    void CommonCardRoll()
    {
        EndOnPosition(0);
    }

    /// <summary>
    /// Snaps the wheel to pos tiles of rotation and stops it. RotateWheel must have run first,
    /// since that is where the rigidbody is created.
    /// </summary>
    void EndOnPosition(int pos)
    {
      var fieldAngle = 360 / fields.Length;
      var zangle = (pos *fieldAngle);
      transform.rotation = Quaternion.Euler(0,0,zangle);
      rigidbody2d.angularVelocity = 0;
    }

    /// <summary>
    /// Half the width, as a fraction of a tile, of the centre band where the pointer stays upright.
    /// </summary>
    [RangeAttribute(0.0f, 0.5f)]
    float PointerSpace = 0.1f;
    [RangeAttribute(0.0f, 180f)]
    float PointerMaxAngle = 30;
    float pointerSign = -1.0f;
    /// <summary>
    /// Clears debug tiles first. Each tile is pivoted at its bottom centre, so turning tile i by -i
    /// tile angles plus offsetSetUp fans the tiles around the parent.
    /// </summary>
    public void SetUp()
    {
        ClearDebug();
        var loclist = new List<WheelTile>();
        if (tilePrefab)
        {
            var fieldAngle = 360 / tiles.Length;
            for (int i = 0; i < tiles.Length; i++)
            {
                var field = GameObject.Instantiate<GameObject>(tilePrefab);

                var loc = field.GetComponent<WheelTile>();
                loc.SetUp(tiles[i], controller);
                loclist.Add(loc);

                loc.rectTransform.pivot = new Vector2(0.5f, 0);
                if (loc.rectTransform.parent != parent)
                    loc.rectTransform.SetParent(parent);

                loc.rectTransform.localPosition = Vector3.zero;
                loc.rectTransform.anchoredPosition = new Vector3(0.5f, 0.5f, 0);
                loc.rectTransform.rotation = Quaternion.Euler(0, 0, -1 * (i * fieldAngle) + offsetSetUp);
                loc.rectTransform.localScale = Vector3.one;
                loc.gameObject.name = "Tile" + i;
            }
        }

        fields = loclist.ToArray();
    }
}
