// GameplayShapes.cs: SHAPES ONLY, NO BEHAVIOUR (see ../shared/gaps/own-gaps.md). Each must be written for real in its own file, then dropped from here.
using System; using System.Collections; using System.Collections.Generic; using UnityEngine;
public static class GemToolMesh { public static Mesh CreateBoundMeshFromBlocks(Point[] blks, Vector2 scale, float a, float b, float c, float d, LineOffset o1, LineOffset o2, Transform t, bool f)=>null; public static Mesh CreateBoundMeshFromRect(Rect rc, float a, float b, float c, LineOffset o)=>null; }
