/*
 * Feeds a LineRenderer the world positions of the parent's descendants, dropping the first two
 * entries of GetComponentsInChildren, the first of which is the parent itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LineSetter : MonoBehaviour {
  LineRenderer lr;

  private void Start() {
    lr = GetComponent<LineRenderer>();
    var children = transform.parent.GetComponentsInChildren<Transform>().ToList();
    children.RemoveAt(0);
    children.RemoveAt(0);
    lr.positionCount = children.Count;
    List<Vector3> positions = new List<Vector3>();
    children.ForEach(x => positions.Add(x.position));
    lr.SetPositions(positions.ToArray());
  }
}
