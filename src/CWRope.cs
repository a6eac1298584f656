/*
 * Builds a visible rope or tube along a list of world points, either by handing the points to a
 * LineRenderer or by extruding a polygonal tube into one or more child meshes. Each set method
 * copies the caller's points, and optionally colors, into Points and Colors and then rebuilds.
 * setTransforms reads transform positions only once, so later movement needs another call. A
 * rebuild walks consecutive point pairs: ExtrudeRoad lays numSides quads around each segment, and
 * MakeRoadQuad orients each quad and adds two colored triangles to a MeshBuilder.
 */
using System.Collections.Generic;
using UnityEngine;

public class CWRope : MonoBehaviour {
	public float radius = 0.01f;
	public int numSides = 4;
	public bool useMeshCollider = false;
	private List<Transform> Transforms;
	private List<Vector3> Points;
	private List<Color> Colors;

	/// <summary>
	/// Recomputed in every ExtrudeRoad call from numSides and radius, so a value set from outside
	/// is overwritten.
	/// </summary>
	public float hOffset;
	public Material RopeMaterial;
	/// <summary>
	/// Carries over between segments and rebuilds: when Colors is null or shorter than the path,
	/// the last assigned color keeps being used, and it is white before any is assigned.
	/// </summary>
	private Color CurrentColor = Color.white;

	public LineRenderer lineRenderer;
	public Transform[] pointObjects;
	public GameObject optionalCar;
	
	
	
	public void setTransforms(List<Transform> meTransforms) {
		Transforms = new List<Transform>();
		Colors = null;
		for(int i = 0; i <meTransforms.Count; i++) {
			Transforms.Add(meTransforms[i]);
		}
		UpdatePathBasedOnTransforms();
	}
	void UpdatePathBasedOnTransforms() {
		Points = new List<Vector3>();
		Colors = null;
		for(int i = 0; i <Transforms.Count; i++) {
			Points.Add(Transforms[i].position);
		}
		buildPath();
	}
	public void setPoints(List<Vector3> MePoints) {
		Points = new List<Vector3>();
		Colors = null;
		for(int i = 0; i <MePoints.Count; i++) {
			Points.Add(MePoints[i]);
		}
		buildPath();
	}
	public void setPointsPointToPoint(List<Vector3> MePoints) {
		Points = new List<Vector3>();
		Colors = null;
		for(int i = 0; i <MePoints.Count; i++) {
			Points.Add(MePoints[i]);
		}
		buildPath();
	}
	public void setPointsSprayOut(List<Vector3> MePoints) {
		Points = new List<Vector3>();
		Colors = null;
		for(int i = 0; i <MePoints.Count; i++) {
			Points.Add(MePoints[i]);
		}
		buildPathSpray();
	}
	public void updateColors(List<Color> MeColors) {
		Colors = new List<Color>();
		print("Color count: "+MeColors.Count);
		for(int i = 0; i <MeColors.Count; i++) {
			Colors.Add(MeColors[i]);
		}
		buildPath();
	}
	/// <summary>
	/// MeColors needs at least as many entries as MePoints, because both are read with the same
	/// index; extra colors are dropped.
	/// </summary>
	public void setPointsAndColors(List<Vector3> MePoints, List<Color> MeColors) {
		Points = new List<Vector3>();
		Colors = new List<Color>();
		for(int i = 0; i <MePoints.Count; i++) {
			Points.Add(MePoints[i]);
			Colors.Add(MeColors[i]);
		}
		buildPath();
	}
	void buildPath() {
		// With a LineRenderer assigned, no mesh is built, and positions are written relative to
		// this object's position without applying its rotation or scale; colors reach CurrentColor
		// but are not passed to the renderer.
		if(lineRenderer) {
			lineRenderer.positionCount = Points.Count;
			for(int i = 0; i <Points.Count; i++) {
				if(Colors != null) {
					if(Colors.Count > i) {
						CurrentColor = Colors[i];
					}
				}
				lineRenderer.SetPosition(i,Points[i]-transform.position);
			}
			return;
		}
		// Children are destroyed back to front so the child indices stay valid while the loop
		// runs.
		for (int i = transform.childCount - 1; i > -1; --i) {
			GameObject.Destroy(transform.GetChild(i).gameObject);
		}
		int verticeCount = numSides*2*Points.Count;

		// Splits the path so that each chunk's estimated vertex count stays under 20000. Example:
		// numSides 4 and 3000 points give 24000, so chunkCount is 2 and chunkLength is 1500; chunk
		// 0 covers segments 0–1499 and chunk 1 covers 1500–2998, both using point 1500.
		int chunkCount = 1+verticeCount/20000;
		int chunkLength = Points.Count/chunkCount; 
		// give em some mesh
		for(int j = 0; j <chunkCount; j++) {
			GameObject go = new GameObject();
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.GetComponent<MeshRenderer>().material = RopeMaterial;
			MeshFilter mf = go.GetComponent<MeshFilter>();
			MeshBuilder mb = new MeshBuilder(6);
			// Each chunk runs from point chunkLength*j to the next chunk's start; the last one runs
			// to the end of the path.
			for(int i = (chunkLength*j); i <(j < chunkCount-1 ? chunkLength*(j+1) : Points.Count-1); i++) {
				Vector3 p0 = Points[i];
				Vector3 p1 = Points[i+1];
				if(Colors != null) {
					if(Colors.Count > i) {
						CurrentColor = Colors[i];
					}
				}
            

				ExtrudeRoad(mb, p0, p1);
			}
        
			// With fewer than two points no segment is extruded, and an empty mesh is still
			// attached.
			if(Points.Count < 2) {
				print("well this is wrong: "+Points.Count);
			}
			mf.mesh = mb.CreateMesh();
			if(useMeshCollider) {
				go.AddComponent<MeshCollider>().sharedMesh = mf.mesh;
			}
			Vector3[] vertices = mf.mesh.vertices;
			
			
			go.transform.SetParent(transform);
			go.layer = gameObject.layer;
		}
        
	        
		

	}
	void buildPathSpray() {
		for (int i = transform.childCount - 1; i > -1; --i) {
			GameObject.Destroy(transform.GetChild(i).gameObject);
		}
		int verticeCount = numSides*2*Points.Count;

		int chunkCount = 1+verticeCount/20000;
		int chunkLength = Points.Count/chunkCount; 
		// give em some mesh
		for(int j = 0; j <chunkCount; j++) {
			GameObject go = new GameObject();
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.GetComponent<MeshRenderer>().material = RopeMaterial;
			MeshFilter mf = go.GetComponent<MeshFilter>();
			MeshBuilder mb = new MeshBuilder(6);
			for(int i = (chunkLength*j); i <(j < chunkCount-1 ? chunkLength*(j+1) : Points.Count-1); i++) {
				Vector3 p0 = Points[i];
				Vector3 p1 = Points[i+1];
				if(Colors != null) {
					if(Colors.Count > i) {
						CurrentColor = Colors[i];
					}
				}
            
				
				ExtrudeRoad(mb, p0, p1);
			}
        
			if(Points.Count < 2) {
				print("well this is wrong: "+Points.Count);
			}
			mf.mesh = mb.CreateMesh();
			if(useMeshCollider) {
				go.AddComponent<MeshCollider>().sharedMesh = mf.mesh;
			}
			Vector3[] vertices = mf.mesh.vertices;
			
			
			go.transform.SetParent(transform);
			go.layer = gameObject.layer;
		}
        
	        
		

	}
	void ExtrudeRoad(MeshBuilder mb, Vector3 p0, Vector3 p1) {
		numSides = Mathf.Max(3, numSides);
		radius = Mathf.Max(0.001f, radius);

		float angle = (Mathf.PI*2) / numSides;
		
		Vector3 offset = new Vector3(0, 1, 0);
		hOffset = Mathf.PI/numSides/2;
		hOffset*=radius;
		float vOffset = radius/2;
		offset = Vector3.forward*hOffset+Vector3.up*vOffset;
		
		
		for(int i = numSides-1; i >= 0; i--) {
			// Each side step has length radius*angle/2 in the local Y-Z plane, and the offsets add
			// up so the quads walk around a closed polygon. Example: numSides 4 gives angle π/2
			// and four steps of about 0.785*radius along −Y, −Z, +Y and +Z, which sum to zero.
			Vector3 meOffset = (radius/2)*new Vector3(0,Mathf.Sin(i*angle),Mathf.Cos(i*angle))*angle;
			MakeRoadQuad(mb, p0, p1, offset, meOffset, 0);
			offset += meOffset;
		}
	}

	void MakeRoadQuad(MeshBuilder mb, Vector3 p0, Vector3 p1, Vector3 offset, Vector3 targetOffset, int submesh) 
	{
		// Zero-length segments produce no triangles.
		if(Mathf.Approximately(Vector3.Distance(p1,p0)	,0)) {
			return;			
		}
		Vector3 dir = (p1 - p0).normalized;
		Quaternion rot;
		// Segments pointing almost straight up use no rotation, because the cross product with up
		// would be near zero; any other segment takes the horizontal perpendicular to it as the
		// quad's local forward.
		if (Vector3.Distance(dir,Vector3.up) < .1f) { 
			rot = Quaternion.identity;
		} else {		 
			Vector3 right = Vector3.Cross(dir, Vector3.up);
			if (right == Vector3.zero) { 
				rot = Quaternion.identity; 
			} else { 
				rot = Quaternion.LookRotation(right);
			}
		}
		// The quad then rolls about its local Z by the segment's pitch, so the tube follows
		// slopes.
		float angle = verticalAngleBetweenTwoVectors(p0,p1);
		Quaternion rotB = Quaternion.Euler(0, 0, angle);
		rot*= rotB;
		Vector3 a = p0 + (rot *(offset));
		Vector3 b = p0 + (rot *(offset+targetOffset));
		Vector3 c = p1 +( rot*(offset));
		Vector3 d = p1+ (rot*(offset+targetOffset));


		mb.BuildTriangleWithColor(a, b, c,submesh, CurrentColor);
		mb.BuildTriangleWithColor(b, d, c,submesh, CurrentColor);
		
		}
	/// <summary>
	/// Rebuilds this object's own MeshFilter from the current positions of pointObjects. With
	/// optionalCar set it needs at least two pointObjects, and with useMeshCollider a MeshCollider
	/// must already be present.
	/// </summary>
	void updateNow() {
		MeshFilter mf = GetComponent<MeshFilter>();
		MeshBuilder mb = new MeshBuilder(6);

		List<Vector3> targetPoints = new List<Vector3>();
        
		for(int i =0; i <pointObjects.Length; i++) {
			targetPoints.Add(pointObjects[i].position);
		}
        
		for(int i = 0; i <targetPoints.Count-1; i++) {
			Vector3 p0 = targetPoints[i];
			Vector3 p1 = targetPoints[i+1];
			
            

			ExtrudeRoad(mb, p0, p1);
		}
		if(optionalCar != null) {
			optionalCar.transform.position =targetPoints[0];
			optionalCar.transform.LookAt(targetPoints[1]);
		}
        
		mf.mesh = mb.CreateMesh();
		if(useMeshCollider) {
			GetComponent<MeshCollider>().sharedMesh = mf.mesh;
		}
        
	}
	
    /// <summary>
    /// Pitch from A to B in degrees, computed as the atan of rise over horizontal distance.
    /// Example: A (0,0,0) and B (1,1,0) give atan(1) = 45. Zero horizontal distance divides to
    /// infinity and yields ±90.
    /// </summary>
    float verticalAngleBetweenTwoVectors(Vector3 vectorA, Vector3 vectorB)
    {
        float someAdjacentLengthFromA = Vector3.Distance(vectorA, new Vector3(vectorB.x, vectorA.y, vectorB.z));
        return Mathf.Atan ((vectorB.y - vectorA.y) / someAdjacentLengthFromA ) * (180 / Mathf.PI);
    }
}
