/// <summary>
/// Activation switch where ActiveGadget turns the gadget on and DisactiveGadget turns it off.
/// </summary>
public interface IGadget
{
    void ActiveGadget();
    void DisactiveGadget();
}
