/*
 * Geometry and input helpers shared as static functions: angles between points, circle and line
 * intersections, slopes, Bézier points, and where a position lies relative to an object's
 * collider. Lines are handled in slope-intercept form y = a*x + b. Slopes come from
 * LinearFunction, which never returns zero, so the perpendicular overloads of LineLineIntersection
 * can take -1/a. One LinearFunction overload reads neighbouring positions from
 * PivotsManager.pivots, and PiecePositionToObject builds its tests on IsAboveLine. Save keeps a
 * per-scene counter in PlayerPrefs, and ModeDemo is a global flag that WinningGame reads.
 */
using UnityEngine;
using System;
using PreviewLabs;

public static class Common {

    /// <summary>
    /// Full turn in radians; SameDirection and Direction reduce angles modulo this value.
    /// </summary>
    const float PI_2 = 2*Mathf.PI;
    /// <summary>
    /// Global flag; when true, WinningGame skips its Game Center score reports.
    /// </summary>
    public static bool ModeDemo = false;
    
    /// <summary>
    /// Signed angle of B seen from A, using only x and y. θ is the angle between A→B and an upward
    /// vector of the same length, found with the law of cosines as cos θ = 1 - OP/(2*|AB|²). The
    /// result is π - θ, negated when B is left of A, so it is measured from straight down. Example:
    /// B one unit right gives P=(1,0), OP=2, cos θ=0, result π/2. B directly above gives π, and B
    /// directly below gives 0.
    /// </summary>
    public static float CalculateAngle(Vector3 A, Vector3 B)
    {
        Vector2 P = new Vector2(B.x - A.x, B.y - A.y);
        float AP = P.magnitude;
        float OP = (new Vector2(0,AP) - P).sqrMagnitude;
        float OAB = P.sqrMagnitude;
        
        if (B.x >= A.x)
        {
            return (Mathf.PI - Mathf.Acos(1-OP/(2*OAB)));
        }
        else
        {
            return (-1)*(Mathf.PI - Mathf.Acos(1-OP/(2*OAB)));
        }
    }

    /// <summary>
    /// Same construction, mapped onto [0, 2π]. Points on the right give π - θ and points on the
    /// left give π + θ, so the angle grows counterclockwise from straight down. Example: B one unit
    /// left of A gives θ = π/2, result 3π/2. The ratio is computed in double.
    /// </summary>
    public static float CalculatePositiveAngle(Vector3 A, Vector3 B)
    {
        Vector2 P = new Vector2(B.x - A.x, B.y - A.y);
        float AP = P.magnitude;
        double OP = (new Vector2(0,AP) - P).sqrMagnitude;
        double OAB = P.sqrMagnitude;
        float acos = Mathf.Acos((float)(1-OP/(2*OAB)));
        // A NaN from Acos is replaced: by π when the ratio falls outside [-1, 1] through rounding,
        // otherwise by 0. The second case covers A and B coinciding, where the ratio is 0/0 and
        // both comparisons are false.
        if (float.IsNaN(acos))
        {
            if (1-OP/(2*OAB) < -1 || 1-OP/(2*OAB) > 1)
                acos = Mathf.PI;
            else
                acos = 0;
        }
        if (B.x >= A.x)
        {
            return (Mathf.PI - acos);
        }
        else
        {
            return (Mathf.PI + acos);
        }
    }
    
    /// <summary>
    /// One intersection point of the circle (C0, R0) with the circle (C1, R1); direction (+1 or -1)
    /// picks which root of the quadratic is used, and z is always 0. Example: C0=(0,0), R0=5,
    /// C1=(0,6), R1=5 gives m=0, p=3, a=1, b=0, c=-16, delta=64, so x=±4 and direction 1 returns
    /// (4,3).
    /// </summary>
    public static Vector3 CirclesIntersection(Vector3 C0, float R0, Vector3 C1, float R1, int direction)
    {
        float x = 0, y = 0;
        double a, b, c;
        float delta = 0;

        // With equal centre heights the radical line is vertical, so x comes from it directly and
        // y solves circle 1's equation at that x.
        if (C0.y == C1.y)
        {
            x = (R1 * R1 - R0 * R0 - C1.x * C1.x + C0.x * C0.x) / (2 * (C0.x - C1.x));

            a = 1;
            b = (-2 * C1.y);
            c = C1.x*C1.x + x*x - 2*C1.x*x + C1.y*C1.y - R1*R1;
            delta = (float) (b * b - 4 * a * c);
            // When delta is not positive, the vertex -b/2a is used, which is y = C1.y, level with
            // circle 1's centre.
            if (delta > 0)
                y = (float) (((-1 * b) + direction*Mathf.Sqrt(delta)) / (2 * a));
            else
                y = (float) (-1 * b / 2 / a);
        }
        else
        {
            // Otherwise, subtracting the two circle equations gives the radical line y = p - m*x,
            // which is substituted into circle 0's equation to get a quadratic in x.
            double m = (C0.x - C1.x)/(C0.y - C1.y);
            double p = (R1 * R1 - R0 * R0 - C1.x * C1.x + C0.x * C0.x - C1.y*C1.y + C0.y*C0.y) / (2 * (C0.y - C1.y));
            a = m*m + 1;
            b = 2*(C0.y*m - p*m - C0.x);
            c = C0.x*C0.x + C0.y*C0.y + p*p - R0*R0 - 2*C0.y*p;
            delta = (float) (b * b - 4 * a * c);
            // When delta is not positive, the vertex x is used and y still follows the radical
            // line.
            if (delta > 0)
                x = (float) (((-1 * b) + direction*Mathf.Sqrt(delta)) / (2 * a));
            else
                x = (float) (-1 * b / 2 / a);
            y = (float) (p - x*m);
        }
        
        return new Vector3(x,y,0);
    }
    
    /// <summary>
    /// Point at distance R from C0 along the line through C0 with slope a. Substituting y = a*x
    /// into x² + y² = R² gives x = ±R/√(a²+1), with the sign taken from direction. Example: a=0,
    /// R=2, direction=1 gives C0 + (2, 0). z is kept from C0.
    /// </summary>
    public static Vector3 CircleLineIntersection(Vector3 C0, float R, float a, int direction)
    {
        float x, y;
        double A = a*a + 1;
        double B = -1*R*R;
        float delta = (float) (-4*A*B);
        x = (float) (direction*Mathf.Sqrt(delta) / (2*A));
        y = a * x;
        
        return new Vector3(x+C0.x,y+C0.y,C0.z);
    }

    /// <summary>
    /// Crossing of y = a1*x + b1 and y = a2*x + b2; z is always 0.
    /// </summary>
    public static Vector3 LineLineIntersection(float a1, float b1, float a2, float b2)
    {
        float x = (b2 - b1)/(a1 - a2);
        float y = a1 * x + b1;
        return new Vector3(x,y,0);
    }
    
    /// <summary>
    /// Foot of the perpendicular from pos2 onto the line through o with the slope LinearFunction(o)
    /// returns. The perpendicular's slope -1/a1 is finite because that slope is never zero.
    /// </summary>
    public static Vector3 LineLineIntersection(GameObject o, Vector3 pos2)
    {
        float a1 = LinearFunction(o);
        float b1 = o.transform.position.y - a1*o.transform.position.x;
        float a2 = -1/a1;
        float b2 = pos2.y - a2*pos2.x;
        return LineLineIntersection(a1, b1, a2, b2);
    }
    
    /// <summary>
    /// Same construction, with the line through pos1 and pos1Bis.
    /// </summary>
    public static Vector3 LineLineIntersection(Vector3 pos1, Vector3 pos1Bis, Vector3 pos2)
    {
        float a1 = LinearFunction(pos1, pos1Bis);
        float b1 = pos1.y - a1*pos1.x;
        float a2 = -1/a1;
        float b2 = pos2.y - a2*pos2.x;
        return LineLineIntersection(a1, b1, a2, b2);
    }
    
    /// <summary>
    /// Slope of the segment between the two pivots around o. The number after the first five
    /// characters of o's name is compared with the same number on each entry of
    /// PivotsManager.pivots, and the first entry with a larger number is paired with the entry
    /// before it. The scan stops before the last entry. With no match, both points stay at the
    /// origin, so the vertical branch returns 10000, since Mathf.Sign(0) is 1.
    /// </summary>
    public static float LinearFunction(GameObject o)
    {
        int nb = Convert.ToInt32(o.name.Substring(5));
        Vector3 pos1 = new Vector3();
        Vector3 pos2 = new Vector3();
        
        for (int i = 0; i < (PivotsManager.pivots.Count - 1); i++){
            if (Convert.ToInt32(((GameObject)PivotsManager.pivots[i]).name.Substring(5)) > nb) {
                pos1 = ((GameObject)PivotsManager.pivots[i-1]).transform.position;
                pos2 = ((GameObject)PivotsManager.pivots[i]).transform.position;
                break;
            }
        }
        
        return LinearFunction(pos1, pos2);
    }

    /// <summary>
    /// Slope of the line through p1 and p2; both branches give the same value whichever point comes
    /// first. A vertical pair returns ±10000, signed like p2.y - p1.y. A horizontal pair nudges p1
    /// down by max(1e-6, |p1.y|*1e-6) and retries until the slope is non-zero, so callers can
    /// divide by it. Example: (0,0) and (2,0) give about 5e-7.
    /// </summary>
    public static float LinearFunction(Vector3 p1, Vector3 p2)
    {
        float res;
        if (p1.x < p2.x)
        {
            res = (p2.y - p1.y) / (p2.x - p1.x);
        }
        else if (p1.x > p2.x)
        {
            res = (p1.y - p2.y) / (p1.x - p2.x);
        }
        else
        {
            return Mathf.Sign(p2.y - p1.y) * 10000f;
        }
        if (res == 0)
            return LinearFunction(p1 + new Vector3(0,-Mathf.Max(0.000001f, Mathf.Abs(p1.y) * 0.000001f), 0), p2);
        return res;
    }

    /// <summary>
    /// True when b lies within angle of a on the circle, after both are reduced modulo 2π. When a
    /// is within angle of 0 or of 2π, the window crosses the wrap, so b also matches on the far
    /// side. Example with angle=0.5: a=0.2 accepts b=0.6 (below 0.7) and b=6.0 (above 0.2 + 2π -
    /// 0.5 ≈ 5.98).
    /// </summary>
    public static bool SameDirection(float a, float b, float angle)
    {
        a = a % (PI_2);
        b = b % (PI_2);
        if (a > angle && a < PI_2-angle)
        {
            if (b > a - angle && b < a + angle)
                return true;
        }
        else if (a < angle)
        {
            if (b < a || b < a + angle || b > a+(PI_2-angle))
                return true;
        }
        else if (a > PI_2-angle)
        {
            if (b > a || b > a-angle || b < a-(PI_2-angle))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns 1 when b lies in the half turn counterclockwise after a, between a and c = (a+π) mod
    /// 2π, and -1 otherwise, with both angles taken in [0, 2π). The a ≥ π branch handles c having
    /// wrapped below a. Example: a=π/2 gives c=3π/2, so b=π returns 1 and b=0 returns -1.
    /// </summary>
    public static int Direction(float a, float b)
    {
        float c = (a+Mathf.PI)%(PI_2);
        if (a < Mathf.PI)
        {
            if (b > a && b < c)
                return 1;
            return -1;
        }
        else
        {
            if (b > a || b < c)
                return 1;
            return -1;
        }
    }

    /// <summary>
    /// Increments a counter keyed by the current scene name, "_" and exit, then flushes so the new
    /// count is written at once.
    /// </summary>
    public static void Save(string exit)
    {
        string key = Application.loadedLevelName + "_" + exit;
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
        PlayerPrefs.Flush();
    }

    /// <summary>
    /// Point offset from the midpoint of P0 and P2, perpendicular to P0→P2, by half their distance.
    /// P1 is the half vector, rotated 90° about z and added to the midpoint. Example: P0=(0,0,0),
    /// P2=(2,0,0) gives P1=(1,0,0), rotated (0,1,0), result (1,1,0).
    /// </summary>
    public static Vector3 CalculateThirdPoint(Vector3 P0, Vector3 P2)
    {
        Vector3 P1 = (P0 + P2) / 2 - P0;
        Vector3 rotatedP1 = Quaternion.AngleAxis(90, Vector3.forward) * P1;
        return rotatedP1 + (P1 + P0);
    }

    /// <summary>
    /// Point at t on the quadratic Bézier curve with control points P0, P1 and P2. t=0 gives P0,
    /// t=1 gives P2, and t=0.5 gives 0.25*P0 + 0.5*P1 + 0.25*P2.
    /// </summary>
    public static Vector3 QuadraticBezierCurve(Vector3 P0, Vector3 P1, Vector3 P2, float t)
    {
        return (1 - t) * (1 - t) * P0 + 2 * (1 - t) * t * P1 + t * t * P2;
    }

	/// <summary>
	/// True while Space is held or the first touch is moving or stationary; a touch that has just
	/// begun or ended does not count.
	/// </summary>
	public static bool IsSettingRope()
	{
		return (Input.GetKey(KeyCode.Space) || (Input.touchCount>0 && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)));
	}
    
    /// <summary>
    /// Compares piece's y with the line of slope A through obj's position, evaluated at piece's x.
    /// A slope of exactly 0 returns false without testing.
    /// </summary>
    public static bool IsAboveLine(GameObject piece, GameObject obj, float A)
    {
        if (A == 0)
            return false;
        return piece.transform.position.y > A * piece.transform.position.x + (obj.transform.position.y - A*obj.transform.position.x);
    }
    
    /// <summary>
    /// Tests against the line through lineObj1 and lineObj2, anchored at lineObj1's position.
    /// </summary>
    public static bool IsAboveLine(GameObject obj, GameObject lineObj1, GameObject lineObj2)
    {
        return IsAboveLine(obj, lineObj1, LinearFunction(lineObj1.transform.position, lineObj2.transform.position));
    }

    public enum PositionType
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        LeftTop,
        RightTop,
        RightBottom,
        LeftBottom,
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft
    }
    
    /// <summary>
    /// Classifies piece against four lines through obj's centre. Each line aims at a point just
    /// outside a top corner of obj's collider bounds, pushed sideways or upward by half the piece's
    /// x scale. The checks run in order and the first match wins. None comes back only when no
    /// tested combination holds, and the results whose vertical side is named first are not
    /// produced here.
    /// </summary>
    public static PositionType PiecePositionToObject(GameObject piece, GameObject obj)
    {
        float scale = piece.transform.localScale.x / 2;
        bool aboveMinMin = IsAboveLine(piece, obj, LinearFunction(new Vector3(obj.collider.bounds.min.x - scale, obj.collider.bounds.max.y, 0), obj.transform.position));
        bool aboveMaxMin = IsAboveLine(piece, obj, LinearFunction(new Vector3(obj.collider.bounds.min.x, obj.collider.bounds.max.y + scale, 0), obj.transform.position));
        bool aboveMaxMax = IsAboveLine(piece, obj, LinearFunction(new Vector3(obj.collider.bounds.max.x, obj.collider.bounds.max.y + scale, 0), obj.transform.position));
        bool aboveMinMax = IsAboveLine(piece, obj, LinearFunction(new Vector3(obj.collider.bounds.max.x + scale, obj.collider.bounds.max.y, 0), obj.transform.position));
        
        if (!aboveMinMin && aboveMinMax)
            return PositionType.Left;
        if (aboveMaxMin && aboveMaxMax)
            return PositionType.Top;
        if (!aboveMinMax && aboveMinMin)
            return PositionType.Right;
        if (!aboveMinMin && !aboveMaxMin)
            return PositionType.Bottom;
        if (!aboveMaxMin && aboveMinMin)         
            return PositionType.LeftTop;
        if (!aboveMaxMax && aboveMinMax)         
            return PositionType.RightTop;
        if (!aboveMinMin && aboveMaxMin)        
            return PositionType.RightBottom;
        if (!aboveMinMax && aboveMaxMax)        
            return PositionType.LeftBottom;
        return PositionType.None;
    }
    
    /// <summary>
    /// Splits the plane around object2 into eight sectors using the two diagonals of its collider
    /// bounds, with slopes ±height/width. The first word names the triangle of the box the sector
    /// falls in, and the second names the half: above or below the centre, or left or right of it.
    /// A pos1 with the same x as the centre counts as right. Example: bounds 4 wide and 2 tall give
    /// ratio 0.5, so offset (-2, 0.5) lies under the diagonal value 1 but above 0, giving LeftTop.
    /// </summary>
    public static PositionType PositionToObject(Vector3 pos1, GameObject object2)
    {
        Vector3 pos2 = object2.transform.position;
        Vector3 offset = pos1-pos2;
        float ratio = object2.collider.bounds.size.y/object2.collider.bounds.size.x;
        if (pos1.x < pos2.x)
        {
            if (offset.y > -ratio*offset.x)
                return PositionType.TopLeft;
            if (offset.y > 0)
                return PositionType.LeftTop;
            if (offset.y < ratio*offset.x)
                return PositionType.BottomLeft;
            return PositionType.LeftBottom;
        }
        if (offset.y > ratio*offset.x)
                return PositionType.TopRight;
            if (offset.y > 0)
                return PositionType.RightTop;
            if (offset.y < -ratio*offset.x)
                return PositionType.BottomRight;
            return PositionType.RightBottom;
    }
    
    /// <summary>
    /// Numbers the sectors counterclockwise from the top-left one: TopLeft 0, LeftTop 1, LeftBottom
    /// 2, BottomLeft 3, BottomRight 4, RightBottom 5, RightTop 6, TopRight 7; any other value gives
    /// -1.
    /// </summary>
    public static int IntPositionToObject(Vector3 pos1, GameObject object2)
    {
        switch(PositionToObject(pos1, object2))
        {
            case PositionType.TopLeft :      return 0;
            case PositionType.LeftTop :      return 1;
            case PositionType.BottomLeft :   return 3;
            case PositionType.LeftBottom :   return 2;
            case PositionType.TopRight :     return 7;
            case PositionType.RightTop :     return 6;
            case PositionType.BottomRight :  return 4;
            case PositionType.RightBottom :  return 5;
            default : return -1;
        }
    }
}
