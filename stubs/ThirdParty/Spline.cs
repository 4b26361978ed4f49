// Stand-in for the spline path asset the map uses: a Spline holding its nodes, SplineNode a marker.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
	public List<SplineNode> splineNodesArray = new List<SplineNode>();
}

public class SplineNode : MonoBehaviour { }
