using System;
using System.Linq;
using OpenTK;

namespace com.prilador.zentunnellite.Utils
{
    internal static class IntersectionHelper
    {
        /// <summary>
        /// Finds the closest point given a point and a triangle
        /// </summary>
        public static Vector3 ClosestPtPointTriangle(Vector3 pointToTest, Vector3 triangleA, Vector3 triangleB, Vector3 triangleC)
        {
            Vector3 ab = triangleB - triangleA;
            Vector3 ac = triangleC - triangleA;
            Vector3 bc = triangleC - triangleB;

            // Compute parametric position s for projection P' of P on AB,
            // P' = A + s*AB, s = snom/(snom+sdenom)
            float snom = Vector3.Dot(pointToTest - triangleA, ab), sdenom = Vector3.Dot(pointToTest - triangleB, triangleA - triangleB);

            // Compute parametric position t for projection P' of P on AC,
            // P' = A + t*AC, s = tnom/(tnom+tdenom)
            float tnom = Vector3.Dot(pointToTest - triangleA, ac), tdenom = Vector3.Dot(pointToTest - triangleC, triangleA - triangleC);

            if (snom <= 0.0f && tnom <= 0.0f) return triangleA; // Vertex region early out

            // Compute parametric position u for projection P' of P on BC,
            // P' = B + u*BC, u = unom/(unom+udenom)
            float unom = Vector3.Dot(pointToTest - triangleB, bc), udenom = Vector3.Dot(pointToTest - triangleC, triangleB - triangleC);

            if (sdenom <= 0.0f && unom <= 0.0f) return triangleB; // Vertex region early out
            if (tdenom <= 0.0f && udenom <= 0.0f) return triangleC; // Vertex region early out


            // P is outside (or on) AB if the triple scalar product [N PA PB] <= 0
            Vector3 n = Vector3.Cross(triangleB - triangleA, triangleC - triangleA);
            float vc = Vector3.Dot(n, Vector3.Cross(triangleA - pointToTest, triangleB - pointToTest));
            // If P outside AB and within feature region of AB,
            // return projection of P onto AB
            if (vc <= 0.0f && snom >= 0.0f && sdenom >= 0.0f)
                return triangleA + snom / (snom + sdenom) * ab;

            // P is outside (or on) BC if the triple scalar product [N PB PC] <= 0
            float va = Vector3.Dot(n, Vector3.Cross(triangleB - pointToTest, triangleC - pointToTest));
            // If P outside BC and within feature region of BC,
            // return projection of P onto BC
            if (va <= 0.0f && unom >= 0.0f && udenom >= 0.0f)
                return triangleB + unom / (unom + udenom) * bc;

            // P is outside (or on) CA if the triple scalar product [N PC PA] <= 0
            float vb = Vector3.Dot(n, Vector3.Cross(triangleC - pointToTest, triangleA - pointToTest));
            // If P outside CA and within feature region of CA,
            // return projection of P onto CA
            if (vb <= 0.0f && tnom >= 0.0f && tdenom >= 0.0f)
                return triangleA + tnom / (tnom + tdenom) * ac;

            // P must project inside face region. Compute Q using barycentric coordinates
            float u = va / (va + vb + vc);
            float v = vb / (va + vb + vc);
            float w = 1.0f - u - v;

            return u * triangleA + v * triangleB + w * triangleC;
        }

        /// <summary>
        /// Also returns the closest triangle point in intersectionPoint, even when there is no hit.
        /// </summary>
        public static bool TestSphereTriangle(Vector3 sphereCenter, float sphereRadius, Vector3 triangleA, Vector3 triangleB, Vector3 triangleC, ref Vector3 intersectionPoint)
        {
            // Find point P on triangle ABC closest to sphere center
            intersectionPoint = ClosestPtPointTriangle(sphereCenter, triangleA, triangleB, triangleC);

            // Sphere and triangle intersect if the (squared) distance from sphere
            // center to point p is less than the (squared) sphere radius
            Vector3 v = intersectionPoint - sphereCenter;
            return Vector3.Dot(v, v) <= sphereRadius * sphereRadius;
        }

        /// <summary>
        /// Treats the ray as a segment: a hit beyond rayEndPoint counts as a miss.
        /// </summary>
        public static bool TestRayTriangle(Vector3 rayStartPoint, Vector3 rayEndPoint, Vector3 triangleA, Vector3 triangleB, Vector3 triangleC, ref Vector3 intersectionPoint)
        {
            int res = IntersectRayTriangle(rayStartPoint, rayEndPoint, triangleA, triangleB, triangleC, ref intersectionPoint);

            if (1 == res)
            {
                Vector3 v = intersectionPoint - rayStartPoint;
                Vector3 w = rayEndPoint - rayStartPoint;
                return Vector3.Dot(v, v) <= Vector3.Dot(w, w);
            }

            return false;
        }

        /// <summary>
        /// Returns -1 for a degenerate triangle, 0 for a miss or a hit behind the start, 1 for a
        /// hit, 2 when the segment lies in the triangle's plane.
        /// </summary>
        public static int IntersectRayTriangle(Vector3 rayStartPoint, Vector3 rayEndPoint, Vector3 triangleA, Vector3 triangleB, Vector3 triangleC, ref Vector3 intersectionPoint)
        {
            intersectionPoint = new Vector3();

            Vector3 u, v, n; // triangle vectors
            Vector3 dir, w0, w; // ray vectors
            float r, a, b; // params to calc ray-plane intersect

            u = triangleB - triangleA;
            v = triangleC - triangleA;
            n = Vector3.Cross(u, v);
            if (n.LengthSquared == 0)
            {
                return -1;
            }

            dir = rayEndPoint - rayStartPoint;
            w0 = rayStartPoint - triangleA;
            a = -Vector3.Dot(n, w0);
            b = Vector3.Dot(n, dir);
            // Direction almost parallel to the plane; a is zero only when the start lies on it.
            if (Math.Abs(b) < WorldData.Epsilon)
            {
                if (a == 0)
                    return 2;
                else
                    return 0;
            }

            r = a / b;
            if (r < 0.0) return 0;

            intersectionPoint = rayStartPoint + r * dir;

            float uu = Vector3.Dot(u, u);
            float uv = Vector3.Dot(u, v);
            float vv = Vector3.Dot(v, v);
            w = intersectionPoint - triangleA;
            float wu = Vector3.Dot(w, u);
            float wv = Vector3.Dot(w, v);
            // st and tt are the barycentric coordinates of the plane hit along u and v.
            float D = uv * uv - uu * vv;
            float st = (uv * wv - vv * wu) / D;
            if (st < 0.0 || st > 1.0) return 0;
            float tt = (uv * wu - uu * wv) / D;
            if (tt < 0.0 || (st + tt) > 1.0) return 0;
            return 1;
        }


        
    }
}
