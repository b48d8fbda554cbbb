/*
 * Holds three private double components named x, y and z.
 */
namespace Ray;


internal struct Vec3
{
    private double x,y,z;
}
