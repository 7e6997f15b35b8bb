/*
 * Builds an outline mesh around a set of grid blocks or around a rectangle through GemToolMesh and
 * assigns it to this object's MeshFilter. Each rebuild destroys the mesh this component created
 * before. The border, round and lineWidth fields are percentages of the block width.
 * RemoveMeshMasks returns all child objects to boundPool through BMPool.
 */
using System.Collections;
using UnityEngine;

public class DashBound : MonoBehaviour
{
    /// <summary>
    /// Mesh created and owned by this component, destroyed before each rebuild.
    /// </summary>
    Mesh mesh;
    public Transform boundPool;

    public Vector2 blockScale = Vector2.one;

    public float border = 0;
    public float round = 7.0f;
    public float lineWidth = 15.0f;
    public float lineUVScale = 3.0f;

    public void RemoveMeshMasks()
    {
        Transform child;
        // Runs backwards because reparenting removes the child from this transform and shifts the
        // remaining indices.
        for ( int i = transform.childCount - 1; 0 <= i; i-- )
        {
            child = transform.GetChild( i );
            child.SetParent( boundPool );
            BMPool.Abandon( child.gameObject );         
        }
    }

    /// <summary>
    /// 블럭들을 둘러싸는 보드의 Bound 컬라이더 셋팅
    /// </summary>
    public void SetBlockPositions( Point[] blks, bool isBoardBound = false )
    {
        // Overwritten from Coordinate on every call. With sizeX 80, round 7 gives a corner radius
        // of 5.6 and lineWidth 15 gives 12.
        blockScale = new Vector2(Coordinate.sizeX, Coordinate.sizeY);
        float borderRadius = blockScale.x * this.border * 0.01f;
        float cornerRadius = blockScale.x * this.round * 0.01f;
        float lineWidth = blockScale.x * this.lineWidth * 0.01f;
        float lineUVScale = 3f;

        if( mesh != null )
        {
            // Frees the previous mesh asset so rebuilds do not accumulate meshes.
            GameObject.DestroyImmediate( mesh, true );
            mesh = null;
        }

        mesh = GemToolMesh.CreateBoundMeshFromBlocks( blks, blockScale, borderRadius, cornerRadius, lineWidth,
            lineUVScale, LineOffset.Centered, LineOffset.Centered, transform, isBoardBound );

        GetComponent<MeshFilter>().sharedMesh = mesh;
    }

    public void SetRect( Rect rc )
    {
        blockScale = Vector2.one;
        // The corner radius scales with the rect width. Because blockScale is 1 here, lineWidth 15
        // becomes 0.15 world units.
        float cornerRadius = (rc.width * this.round * 0.01f);
        float lineWidth = blockScale.x * this.lineWidth * 0.01f;
        float lineUVScale = 3f;

        if( mesh != null )
        {
            GameObject.DestroyImmediate( mesh, true );
            mesh = null;
        }

        mesh = GemToolMesh.CreateBoundMeshFromRect( rc, lineWidth, cornerRadius, lineUVScale, LineOffset.Centered );
        GetComponent<MeshFilter>().sharedMesh = mesh;
    }

    /// <summary>
    /// Debug용 라인UV가 우측방향으로 흘러간다
    /// </summary>
    public void AnimateTex()
    {
        StartCoroutine( coTexOffset() );
    }

    /// <summary>
    /// Debug용 라인 UV가 우측방향으로 흘러간다
    /// </summary>
    IEnumerator coTexOffset()
    {
        while( true )
        {
            // Time.time % 1 cycles through [0,1), so the offset wraps once per second. Changing
            // sharedMaterial affects every renderer that uses it.
            GetComponent<Renderer>().sharedMaterial.SetTextureOffset( "_MainTex", new Vector2( -( Time.time % 1 ), 0 ) );
            yield return null;
        }
    }
}
