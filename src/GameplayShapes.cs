// GameplayShapes.cs: SHAPES ONLY, NO BEHAVIOUR (see ../shared/gaps/own-gaps.md). Each must be written for real in its own file, then dropped from here.
using System; using System.Collections; using System.Collections.Generic; using UnityEngine;
