/*
 * Draws one dirt patch as a flat quad whose fading is driven through a per-object material. Awake
 * builds the mesh and material instance, so transparency can be set from then on; DirtTask lowers
 * transparency while cleaning, and Reset returns it to 1 and calls Restore to undo the stored
 * state.
 */
using UnityEngine;
using System;

public class Dirt : StorableObject {
    [System.NonSerialized]
    public DirtTask dirtTask;

    public Material material;
    public float scale = 1.0f;

    Material currentMaterial;
    float _transparency = 1.0f;

    void Awake()
    {
        UpdateMesh();
        enabled = false;
    }

    public float transparency
    {
        set
        {
            _transparency = value;
            // Requires UpdateMesh to have run, since currentMaterial is only set there.
            currentMaterial.SetFloat("_Transparency", value);
        }
        get
        {
            return _transparency;
        }
    }

    public void UpdateMesh()
    {
        MeshFilter mf = GetComponent<MeshFilter>();
        if (mf == null)
        {
            mf = gameObject.AddComponent<MeshFilter>();
        }

		mf.hideFlags = HideFlags.HideInInspector;

		MeshRenderer mr = GetComponent<MeshRenderer>();
        if (mr == null)
        {
            mr = gameObject.AddComponent<MeshRenderer>();
        }

		mr.hideFlags = HideFlags.HideInInspector;
        mr.castShadows = false;
        mr.receiveShadows = false;

		mr.material = this.material;
        // Reading mr.material gives this renderer its own copy of the material; it starts fully
        // opaque and is kept in currentMaterial so later transparency changes touch no other
        // patch.
        mr.material.SetFloat("_Transparency", 1.0f);
        currentMaterial = mr.material;

        // Generate plane mesh
        Mesh m = new Mesh();
        m.name = gameObject.name;

        mf.mesh = m;

        // The quad lies in the XZ plane, centred on the object, with side length scale; e.g. scale
        // 2 gives corners at ±1 and bounds of 2 × 0.1 × 2.
        float scaleX = 1.0f * scale * 0.5f;
        float scaleZ = 1.0f * scale * 0.5f;
        Vector3[] vertices = new Vector3[4];
        
        vertices[0] = new Vector3(-scaleX, 0.0f, -scaleZ);
        vertices[1] = new Vector3(scaleX, 0.0f, -scaleZ);
        vertices[2] = new Vector3(-scaleX, 0.0f, scaleZ);
        vertices[3] = new Vector3(scaleX, 0.0f, scaleZ);

        Vector2[] uv = new Vector2[4];
        
        uv[0] = new Vector2(0.0f, 0.0f);
        uv[1] = new Vector2(1.0f, 0.0f);
        uv[2] = new Vector2(0.0f, 1.0f);
        uv[3] = new Vector2(1.0f, 1.0f);

        int[] triangles = new int[6];
        
        triangles[0] = 0;
        triangles[1] = 2;
        triangles[2] = 1;
        triangles[3] = 2;
        triangles[4] = 3;
        triangles[5] = 1;

        m.vertices = vertices;
        m.uv = uv;
        m.triangles = triangles;
        m.bounds = new Bounds(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(scaleX * 2.0f, 0.1f, scaleZ * 2.0f));
    }

    void OnDrawGizmos()
    {
    }

    public override void Reset()
    {
        transparency = 1.0f;

        Restore();
    }
}
