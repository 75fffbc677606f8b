/*
 * Two enums name device kinds and product sources; members number implicitly from zero.
 */
namespace Ixtelin.VR
{
    public enum DeviceTypes
    {
        Headset,
        InputDevice
    }

    public enum ProductSourceNames
    {
        Ixtelin,
        Steam
    }
}
