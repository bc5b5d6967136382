/*
 * Lets the shape's owner choose instant or animated rotation by picking a factory. Each Generate
 * call builds a new rotator bound to the given shape.
 */
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.Widgets.Geopla.Others
{
    public abstract class RotatorsFactory
    {
        public abstract IShapeRotators Generate(GPShape shape);
    }

    public class InstantRotatorsFactory : RotatorsFactory
    {
        public override IShapeRotators Generate(GPShape shape)
        {
            return new InstantRotator(shape);
        }
    }

    public class AnimatedRotatorsFactory: RotatorsFactory
    {
        public override IShapeRotators Generate(GPShape shape)
        {
            return new AnimatedRotator(shape);
        }
    }
}
