namespace ShatterToolkit
{
    using UnityEngine;

    public static class Tools
    {
        /// <summary>
        /// Check if the point is inside of a triangle
        /// </summary>
        /// <param name="point">The test point</param>
        /// <param name="triangle0">Triangle point 1</param>
        /// <param name="triangle1">Triangle point 2</param>
        /// <param name="triangle2">Triangle point 3</param>
        public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0, ref Vector3 triangle1, ref Vector3 triangle2)
        {
            // The vertex winding sets the normal's direction, which decides the side the point
            // tests accept.
            Vector3 normal = Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0);
            return IsPointInsideTriangle(ref point, ref triangle0, ref triangle1, ref triangle2, ref normal);
        }

        public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0, ref Vector3 triangle1, ref Vector3 triangle2, ref Vector3 triangleNormal)
        {
            // Collinear or coincident vertices never contain a point.
            if (Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0) == Vector3.zero)
                return false;

            var a = triangle0 - point;
            var b = triangle1 - point;
            var c = triangle2 - point;

            // Inside means all three sub-triangles wind like the normal. A point on an edge gives
            // zero and passes. A point off the plane passes if its projection does: with
            // (0,0,0),(1,0,0),(0,1,0), (0.2,0.2,5) returns true.
            if (Vector3.Dot(Vector3.Cross(a, b), triangleNormal) < 0) return false;
            if (Vector3.Dot(Vector3.Cross(b, c), triangleNormal) < 0) return false;
            if (Vector3.Dot(Vector3.Cross(c, a), triangleNormal) < 0) return false;

            return true;
        }
    }
}
