/*
 * Draws the room cube as Vectrosity wireframe lines, with the segments of the currently selected
 * wall in yellow. Recalculate destroys any existing lines and starts BuildLine. BuildLine sets the
 * camera FOV from the screen aspect, waits for RoomCube to report it is ready, and fills
 * segmentList from the inspector data. It then builds one spline per named segment plus a 13th
 * from RoomCube.sizeLine. Once created is set, Update rebuilds every spline from RoomCube.DrawList
 * each frame.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;
using System.Collections.Generic;
using System;



public class DrawRoomCubeLine : MonoBehaviour
{
    public static DrawRoomCubeLine Instance;

    internal VectorLine[] sspline;
    /// <summary>
    /// Update and StopRenderingCUBE act only while this is true, and BuildLine sets it only after
    /// every line exists.
    /// </summary>
    internal bool created;
    /// <summary>
    /// This is the spline segment count used whenever a caller passes 0.
    /// </summary>
    public int segments = 4;
    public bool usePoints;

    public bool loop = true; //Set to a closed loop
    public float spessore = 4; //How thick the lines are

    internal Vector3[][] listPoints = new Vector3[3][];
    [Serializable]
    public class Segments
    {
        public int[] point;
        public VectorLine line;
        public string _name = "A";
    }
    /// <summary>
    /// Maps a segment name to RoomCube point indices. BuildLine and Update both walk Keys in the
    /// same order, so slot i pairs with the same key as long as the dictionary is not changed in
    /// between.
    /// </summary>
    public Dictionary<string, int[]> segmentList = new Dictionary<string, int[]>();

    //Create a map to array Point <--Faccio ricerche nel dictionary x:A e faccio array.
    //segments possibili -> vedi RoomCube per simboli A e B

    public Segments[] allSegments;
    public Texture2D frontTex, backTex;
    public Material lineMaterial, lineMaterialYellow;

    public string[] segmentiFrontale;
    public string[] segmentiPavimento;
    public string[] segmentiSoffitto;
    public string[] segmentiLatoSX;
    public string[] segmentiLatoDX;
    /// <summary>
    /// These hold segment names per wall, matched against segmentList keys in UpdateLines.
    /// </summary>
    public string[] segmentoSuperiore, segmentoInferiore, segmentoSinistro, segmentoDestro;
    void Awake()
    {
        Instance = this;
    }

    public void Recalculate()
    {
        StopRenderingCUBE();
        created = false;
        // Old lines are destroyed before rebuilding; created stays false during the wait, so
        // Update skips.
        StartCoroutine(BuildLine());
    }

    System.Collections.IEnumerator BuildLine()
    {
        Camera cm = GetComponent<Camera>();
        if (cm != null)
        {
            double aspect = (float)Screen.width / Screen.height;
            double fourByThree = 4f / 3f;
            double sixteenByTen = 1.6f;

            // Rounding to two decimals makes the match tolerant: 1024x768 gives 1.33, FOV 54.5;
            // 1280x800 gives 1.6, FOV 52; 1920x1080 gives 1.78, FOV 50.
            aspect = Math.Round(aspect, 2);
            fourByThree = Math.Round(fourByThree, 2);
            sixteenByTen = Math.Round(sixteenByTen, 2);

            if (Mathf.Approximately((float)aspect, (float)fourByThree))
            {
                cm.fieldOfView = 54.5f;
            }
            else if (Mathf.Approximately((float)aspect, (float)sixteenByTen))
            {
                cm.fieldOfView = 52f;
            }
            else
            {
                cm.fieldOfView = 50f;
            }
        }

        while (!RoomCube.Instance.isEnabledSetting)
        {
            // This checks again once per frame until RoomCube enables its settings.
            yield return null;
        }

    
        UpdateList();
        // Slots 0 to 11 hold named segments and slot 12 holds sizeLine, so segmentList must have
        // at most 12 keys.
        sspline = new VectorLine[8 + 4 + 1];
        var keyColl = segmentList.Keys;
        int i = 0;
        foreach (var item in keyColl)
        {
            CreateSplineLine(ref sspline[i], RoomCube.Instance.DrawList(segmentList[item]).ToArray(), 0, Color.white);

            i += 1;
        }
        //OFFSET CAMERA POSITION 
        CreateSplineLine(ref sspline[12], RoomCube.Instance.sizeLine, 2,Color.cyan);

        // Update starts drawing only from here.
        created = true;
    }

    void Update()
    {
        if (!created) return;

        var keyColl = segmentList.Keys;
        int i = 0;
        foreach (var item in keyColl)
        {
            UpdateLines(ref sspline[i], RoomCube.Instance.DrawList(segmentList[item]).ToArray(), 0, false, item, Color.white);
                i += 1;

        }
        //OFFSET CAMERA POSITION 
        if (CameraSetup.Instance.perspectiveCubeInPosition)
        {
            // active is written only when it changes.
            if (!sspline[12].active)
                sspline[12].active = true;

            UpdateLines(ref sspline[12], RoomCube.Instance.sizeLine, 2, true, "NULL", Color.yellow);
        }
        else
        {
            if (sspline[12].active)
                sspline[12].active = false;
        }

    }

    void UpdateList()
    {
        if (allSegments != null)
        {
            foreach (var item in allSegments)
            {
                // Add throws on a duplicate name. allSegments is cleared afterwards so a later
                // Recalculate does not add the same names again.
                segmentList.Add(item._name, item.point);
            }
            allSegments = null;
        }
    }

    public void StopRenderingCUBE()
    {
        if (created)
        {
            created = false;
            //Destroy
            for (int i = 0; i < sspline.Length; i++)
            {
                // Each line owns a material copy made in CreateSplineLine, which is destroyed here
                // along with the line.
                if (sspline[i] != null) Destroy(sspline[i].material);
                VectorLine.Destroy(ref sspline[i]);
            }
        }
    }

    //Creo linea
    void CreateSplineLine(ref VectorLine vl, Vector3[] array, int seg, Color _color)
    {
        // A line of seg segments is allocated seg + 1 points.
        if (seg == 0) seg = segments;
        // A copy is made so each line can have its own colour without changing the shared
        // lineMaterial.
        Material lineMaterialCopy = new Material(lineMaterial);
        lineMaterialCopy.color = _color;

        vl = new VectorLine("Spline", new Vector3[seg + 1], lineMaterialCopy, spessore, LineType.Continuous, Joins.Fill);
        vl.SetColor(_color);

        // Construction uses the loop field; later redraws in UpdateLines close the spline only
        // when endCap is false.
        vl.MakeSpline(array, seg, loop);
    }

    void UpdateLines(ref VectorLine vl, Vector3[] array, int seg, bool endCap, string segmentName, Color _default)
    {
        if (seg == 0) seg = segments;
 
        var lineColor = _default;
        //set color


        if (RoomCube.Instance != null && !CameraSetup.Instance.perspectiveCubeInPosition)
        {
            // If actualWall matches no case, this two-element array of nulls stays, and no segment
            // is highlighted.
            string[] wallSegments = new string[2];
            switch (RoomCube.Instance.actualWall)
            {
                case RoomCube.Pareti.Frontale:
                    wallSegments = segmentiFrontale;
                    break;
                case RoomCube.Pareti.Pavimento:
                    wallSegments = segmentiPavimento;
                    break;
                case RoomCube.Pareti.Soffitto:
                    wallSegments = segmentiSoffitto;
                    break;
                case RoomCube.Pareti.Sinistra:
                    wallSegments = segmentiLatoSX;
                    break;
                case RoomCube.Pareti.Destra:
                    wallSegments = segmentiLatoDX;
                    break;
                case RoomCube.Pareti.LatoSuperiore:
                    wallSegments = segmentoSuperiore;
                    break;
                case RoomCube.Pareti.LatoInferiore:
                    wallSegments = segmentoInferiore;
                    break;
                case RoomCube.Pareti.LatoDestro:
                    wallSegments = segmentoDestro;
                    break;
                case RoomCube.Pareti.LatoSinistro:
                    wallSegments = segmentoSinistro;
                    break;
            }
            foreach (var item in wallSegments)
            {

                // sizeLine passes "NULL", which matches a wall only if some list contains that
                // name.
                if(item == segmentName)
                {
                    lineColor = Color.yellow;
                    break;
                }
            }
        }
        
        vl.SetColor(lineColor);
        vl.MakeSpline(array, seg, !endCap);
        // The spline is rebuilt and redrawn on every call, so point changes in RoomCube show up
        // the same frame.
        vl.Draw3D();

    }
}
