/*
 * Runs three SolmeLix routines once each. It fits an AffineTrans to four control points and maps
 * one point, then computes the arrowhead of one segment. Last, it draws six wind barbs of rising
 * speed onto a white bitmap and saves it as a PNG at the path given as the first argument.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using SolmeLix;

class Program
{
    static void Main(string[] args)
    {
        // Control points of a map xp = 10 + 2x, yp = 5 - y.
        double[] x = { 0, 10, 0, 10 };
        double[] y = { 0, 0, 10, 10 };
        double[] xp = { 10, 30, 10, 30 };
        double[] yp = { 5, 5, -5, -5 };
        AffineTrans affine = new AffineTrans();
        affine.SetMode(1);
        if (!affine.MapTransform(x, y, xp, yp, x.Length))
            throw new Exception("control points do not fix a map");
        double mx, my;
        // By the map above, (3, 4) should land at (10 + 2·3, 5 − 4) = (16, 1).
        affine.DCoordinateChange(3, 4, out mx, out my);
        Console.WriteLine("AffineTrans maps (3, 4) to ({0:0.###}, {1:0.###})", mx, my);

        double x3, y3, x4, y4, x5, y5;
        ArrawClass.AddLineArrawToPath(0, 0, 30, 40, out x3, out y3, out x4, out y4, out x5, out y5);
        Console.WriteLine("Arrowhead of (0, 0)-(30, 40): ({0:0.###}, {1:0.###}) ({2:0.###}, {3:0.###}) ({4:0.###}, {5:0.###})",
            x3, y3, x4, y4, x5, y5);

        using (Bitmap bmp = new Bitmap(360, 120))
        using (Graphics g = Graphics.FromImage(bmp))
        using (Pen pen = new Pen(Color.Black))
        using (SolidBrush brush = new SolidBrush(Color.Blue))
        {
            g.Clear(Color.White);
            GoneWithTheWind barb = new GoneWithTheWind();
            barb.MarkSize = 48;
            double[] speeds = { 2, 6, 12, 27, 44, 60 };
            for (int i = 0; i < speeds.Length; i++)
                barb.Draw(g, pen, brush, 30 + 55 * i, 100, speeds[i], Math.PI, bmp.Height);
            // The program needs one command-line argument, the output path.
            bmp.Save(args[0], ImageFormat.Png);
        }
        Console.WriteLine("Wind barbs saved to " + args[0]);
    }
}
