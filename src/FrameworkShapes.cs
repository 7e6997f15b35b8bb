// FrameworkShapes.cs: SHAPES ONLY, NO BEHAVIOUR (see ../shared/gaps/own-gaps.md). The framework and data model
// are written for real (Framework/, Data/, PriveLio/, BMCommon/); what is left here was outside that task and
// must still be written for real in its own file, then dropped from here.
using System; using UnityEngine;
public static class JsonFileSystem { public static bool HasVaileFileSystem()=>false; public static void SetFileSystem(object fs){} public static string Read(string name)=>null; }
public class ResourceFileSystem {}
