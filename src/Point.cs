/// <summary>
/// Grid cell coordinates (column x, row y).
/// </summary>
public struct Point
{
    public int x;
    public int y;

    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public int X
    {
        get { return x; }
        set { x = value; }
    }

    public int Y
    {
        get { return y; }
        set { y = value; }
    }

    public static bool operator ==(Point a, Point b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Point a, Point b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        // A boxed Point with equal x and y counts as equal; null or a value of any other type
        // gives false.
        return obj is Point && this == (Point)obj;
    }

    public override int GetHashCode()
    {
        // Scaling x by 397 before the XOR keeps swapped pairs apart: (1,2) gives 397^2 = 399,
        // while (2,1) gives 794^1 = 795.
        return (x * 397) ^ y;
    }
}
