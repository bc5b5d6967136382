/*
 * Base type that each rotation-center pack overrides to return its fixed C7Pack.
 */
namespace Contents.AppletControllers.C7
{
    public abstract class IdentifyRotationCenterStatementGenerator
    {
        public abstract C7PackGenerator.C7Pack GeneratePack();
    }
}
