/*
 * Builds a vertical quad that shows one cell of a texture atlas and can add a box collider around
 * it. Awake builds the mesh once and then disables the component, so the mesh stays but no
 * per-frame callbacks run. UpdateMesh can be called again after the fields change, and it replaces
 * the earlier mesh. The vertices have no width: the sideways offset of each corner is stored in
 * uv2 instead.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	public	Material				material;
	/// <summary>
	/// Cell indices into the atlas grid; UpdateMesh clamps each one to its count minus one.
	/// </summary>
	public	int						imageRowIndex;
	public	int						imageColumnIndex;
	public	float					width					= 12.0f;
	public	float					height					= 12.0f;
	public	float					scale					= 1.0f;
	public	bool					colliderGenerate		= true;
	public	float					colliderRadius			= 0.5f;
	/// <summary>
	/// Atlas grid size; a count below one is treated as one when the cell size is worked out.
	/// </summary>
	public	int						imageColumnCount		= 5;
	public	int						imageRowCount			= 4;

	void	Awake()
	{
		UpdateMesh();

		enabled = false;
	}

	public	void	UpdateMesh()
	{
		MeshFilter		         meshFilter  = GetComponent< MeshFilter >();
		
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent< MeshFilter >();
		}
		
		meshFilter.hideFlags = HideFlags.HideInInspector;

		MeshRenderer	         meshRenderer  = GetComponent< MeshRenderer >();
		
		if (meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent< MeshRenderer >();
		}

		meshRenderer.hideFlags         = HideFlags.HideInInspector;
		meshRenderer.castShadows       = false;
		meshRenderer.receiveShadows    = false;
		meshRenderer.sharedMaterial    = material;
		
		// The mesh of an earlier call is released before a new one is built.
		if (meshFilter.sharedMesh != null)
		{
			DestroyImmediate(meshFilter.sharedMesh);
		}

		Mesh			                  mesh = new Mesh();
		mesh.name            = gameObject.name;
		meshFilter.mesh    = mesh;
		
		float			                  halfWidth		 = (width  * 0.5f) * scale;
		float			                  halfHeight		 = (height * 0.5f) * scale;

		// All four corners sit at x=0, two at the base and two at full height, so only uv2 carries
		// the horizontal spread.
		Vector3[]		                  Vertices = new Vector3[]
		{
			new Vector3( 0.0f, 0.0f, 0.0f),
			new Vector3( 0.0f, 0.0f, 0.0f),
			new Vector3( 0.0f, halfHeight * 2.0f, 0.0f),
			new Vector3( 0.0f, halfHeight * 2.0f, 0.0f),
		};

		// Example: 5 columns and index 2 give a columnWidth of 0.2, a u1 of 0.4 and a u2 of 0.6.
		float			                  columnWidth = 1.0f / Mathf.Max(imageColumnCount, 1);
		float			                  u1 = Mathf.Clamp(imageColumnIndex, 0, imageColumnCount - 1) * columnWidth;
		float			                  u2 = u1 + columnWidth;

		float			                  rowHeight = 1.0f / Mathf.Max(imageRowCount, 1);
		float			                  v1 = Mathf.Clamp(imageRowIndex, 0, imageRowCount - 1) * rowHeight;
		// The top edge is lowered by three texels of the material's main texture, so the material
		// and its texture must both be set.
		float			                  v2 = v1 + rowHeight - (material.mainTexture.texelSize.y * 3.0f);

		Vector2[]		                  UV = new Vector2[]
		{
			new Vector2( u1, v1 ),   
			new Vector2( u2, v1 ),
			new Vector2( u1, v2 ),   
			new Vector2( u2, v2 ),                            
		};
		
		Vector2[]		                  UV2 = new Vector2[]
		{
			new Vector2( -halfWidth, 0.0f ),   
			new Vector2( halfWidth,  0.0f ),
			new Vector2( -halfWidth, 0.0f ),   
			new Vector2( halfWidth,  0.0f ),
		};
		
		int[]			                  Triangles = new int[]
		{ 
			0, 2, 1, 
			2, 3, 1, 
		};
		
		mesh.vertices			          = Vertices;
		mesh.uv				          = UV;
		mesh.uv2			                  = UV2;
		mesh.triangles	                  = Triangles;
		// The bounds are set by hand because the collapsed vertices would give zero width; they
		// cover the full width in both x and z.
		mesh.bounds			          = new Bounds(new Vector3( 0.0f, (halfHeight * 2.0f) * 0.5f, 0.0f ), new Vector3( halfWidth * 2.0f, halfHeight * 2.0f, halfWidth * 2.0f ));
		
		BoxCollider	                         boxCollider  = GetComponent< BoxCollider >();

		if (colliderGenerate == true)
		{
			if (boxCollider == null)
			{
				boxCollider = gameObject.AddComponent< BoxCollider >();
			}
			
			boxCollider.center = new Vector3( 0.0f, (halfHeight * 2.0f) * 0.5f, 0.0f );
			// colliderRadius is used directly as the x and z size and is not doubled.
			boxCollider.size   = new Vector3( colliderRadius, halfHeight * 2.0f, colliderRadius );
			boxCollider.hideFlags = HideFlags.HideInInspector;
		}
		else if (boxCollider != null)
		{
			// When generation is off, a collider left by an earlier call is removed.
			DestroyImmediate(boxCollider);
		}
    }

	void	OnDrawGizmos()
	{
	}
}
