/*
 * Animates a flag mesh as vertices hanging from the pole line x = 0. Each vertex off that line
 * gets a helper GameObject that holds its world position. LateUpdate adds gravity, keeps the
 * vertex within its starting distance of the pole, and writes the positions back into the mesh.
 */
using UnityEngine;

public class S_Flag : MonoBehaviour
{
	private MeshRenderer mr;
	private MeshFilter mf;
	private Mesh m;
	//Vertices state
	public Vector3[] verts;
	public Vector3[] velocities;
	private Vector3[] origins;
	private float[] maxDistances;
	private GameObject[] helpers;
	private Rigidbody[] rbs;

	private void Start()
	{
		mr = GetComponent<MeshRenderer>();
		mf = GetComponent<MeshFilter>();
		m = mf.mesh;
		//Get original verts
		verts = m.vertices;
		origins = new Vector3[verts.Length];
		velocities = new Vector3[verts.Length];
		maxDistances = new float[verts.Length];
		helpers = new GameObject[verts.Length];
		rbs = new Rigidbody[verts.Length];

		for (int i = 0; i < verts.Length; i++)
		{
			origins[i] = new Vector3(0, verts[i].y, 0);
			velocities[i] = Vector3.zero;
			// Vertices with x = 0 sit on the pole, get no helper and never move.
			maxDistances[i] = Mathf.Abs(verts[i].x);
			if (maxDistances[i] > 0)
			{
				helpers[i] = new GameObject("Vertexhelper");
				// Only the x scale is applied, and it is used for all three axes.
				helpers[i].transform.position = transform.position + transform.rotation * verts[i] * transform.lossyScale.x;
			}
		}
	}

	private void LateUpdate()
	{
		Quaternion inv = Quaternion.Inverse(transform.rotation);
		Vector3 speed = Vector3.zero;
		if (S_Car._instance != null)
		{
			speed = S_Car._instance.Speed;
		}

		//Physics for every vertex
		for (int i = 0; i < verts.Length; i++)
		{
			if (maxDistances[i] > 0)
			{
				velocities[i] += inv * -Physics.gravity * Time.deltaTime;
				Vector3 origin = transform.position + transform.rotation * origins[i] * transform.lossyScale.x;
				Vector3 pos = helpers[i].transform.position + velocities[i] * Time.deltaTime;
				// Clamps the vertex onto a sphere around its pole point, e.g. a vertex that
				// started 2 units out stays within 2.
				if ((origin - pos).magnitude > maxDistances[i])
				{
					Vector3 dir = (pos - origin).normalized;
					Vector3 dir2 = new Vector3(dir.y, -dir.x, dir.z);
					pos = origin + dir * maxDistances[i];
					velocities[i] = Vector3.Project(velocities[i], dir2);
				}
				velocities[i] = helpers[i].transform.position - pos;
				helpers[i].transform.position = pos;
				//Set new vert positions
				verts[i] = inv * (pos - transform.position) / transform.lossyScale.x;
			}
		}

		// Each vertex was first brought back to mesh space by undoing the rotation, the offset and
		// the x scale used above.
		m.vertices = verts;
	}
}
