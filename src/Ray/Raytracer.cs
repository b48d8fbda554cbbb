/*
 * Paints a 255×255 gradient, with red growing with x and blue with y, overwrites the square from
 * (200, 200) to (254, 254) with green, and saves it as a BMP.
 */
namespace Ray;

internal class Raytracer
{
    private static void Main()
    {
        BitmapImage image = new BitmapImage(255,255);
        for(ushort x = 0; x < 255; x++)
            for(ushort y = 0; y < 255; y++)
            {
                image.setPixel(x,y,new Color((byte)x, 0,(byte)y));
            }
        
        for(ushort x = 200; x < 255; x++)
            for(ushort y = 200; y < 255; y++)
                image.setPixel(x,y, new Color(0,255,0));
            // Runs once, after both loops.
            image.writeImage("C:/Users/Sample/test2.bmp");
    }
}
