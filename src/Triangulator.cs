/*
 * Cuts a simple polygon into triangles by ear clipping. Triangulate works on an index list V,
 * ordered counter-clockwise by the sign of Area. It clips ears found by Snip until three vertices
 * remain. The result is a flat array of index triples into the original points; fewer than 3
 * points give an empty array.
 */
using System.Collections.Generic;
using UnityEngine;

public class Triangulator
{
    private List<Vector2> m_points = new List<Vector2>();
    
    public Triangulator( Vector2[] points ) {
        m_points = new List<Vector2>( points );
    }
    
    public int[] Triangulate()
    {
        List<int> indices = new List<int>();
        
        int n = m_points.Count;
        if ( n < 3 ) {
            return indices.ToArray();
        }
        
        int[] V = new int[n];
        
        // A positive area means counter-clockwise. Otherwise V is built in reverse, so the ear
        // test always sees counter-clockwise order.
        if ( Area() > 0 ) {
            for ( int v = 0; v < n; v++ ) {
                V[v] = v;
            }
        } else {
            for ( int v = 0; v < n; v++ ) {
                V[v] = ( n - 1 ) - v;
            }
        }
        int nv = n;
        // Gives up after 2 * nv tries without a clip and returns the triangles found so far. Each
        // clip resets the budget.
        int count = 2 * nv;
        int ni = 0;

        for ( int v = nv - 1; nv > 2;  ) {
            if ( 0 >= count-- ) {
                return indices.ToArray();
            }
            
            int u = v;
            if ( nv <= u ) {
                u = 0;
            }
            v = u + 1;
            if ( nv <= v ) {
                v = 0;
            }
            int w = v + 1;
            if ( nv <= w ) {
                w = 0;
            }
            
            if ( Snip( u, v, w, nv, V )) {
                int a = V[u];
                int b = V[v];
                int c = V[w];
                
                indices.Add( a );
                indices.Add( b );
                indices.Add( c );
                
                ni++;
                // Removes the ear tip v from V by shifting the later entries down.
                int s = v;
                for ( int t = v + 1; t < nv; t++, s++ ) {
                    V[s] = V[t];
                }
                nv--;
                count = 2 * nv;
            }
        }
        
        // Reversing the whole list also flips each triple: [a, b, c] becomes [c, b, a], so every
        // triangle is wound clockwise.
        indices.Reverse();
        return indices.ToArray();
    }
    
    private float Area()
    {
        int n = m_points.Count;
        
        float A = 0;
        // Shoelace sum. For the square (0,0), (1,0), (1,1), (0,1) the terms total 2, giving area
        // 1.
        for (int p = n - 1, q = 0; q < n; p = q++) {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
        
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return ( A * 0.5f );
    }
    
    private bool Snip( int u, int v, int w, int n, int[] V )
    {
        int i;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        
        // A cross product below Mathf.Epsilon marks a reflex or collinear corner, which can't be
        // an ear.
        if ( Mathf.Epsilon > ( B.x - A.x ) * ( C.y - A.y ) - ( B.y - A.y ) * ( C.x - A.x ) ) {
            return false;
        }
        
        for ( i = 0; i < n; i++ ) {
            if ( ( i == u ) || ( i == v ) || ( i == w ) ) {
                continue;
            }
            Vector2 P = m_points[V[i]];
            if ( InsideTriangle( A, B, C, P ) ) {
                return false;
            }
        }
        return true;
    }
    
    private bool InsideTriangle( Vector2 A, Vector2 B, Vector2 C, Vector2 P )
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;
        
        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;
        
        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;
        
        // The test includes the edges, so a vertex lying on the candidate's edge also blocks the
        // ear.
        return ( ( aCROSSbp >= 0.0f ) && ( bCROSScp >= 0.0f ) && ( cCROSSap >= 0.0f ) );
    }
}
