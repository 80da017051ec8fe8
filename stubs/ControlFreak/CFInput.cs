// Stand-in for the Control Freak touch-input asset: axes come from the same input device as Input.
public static class CFInput
{
    public static float GetAxis(string name) { return UnityEngine.Input.GetAxis(name); }
}
