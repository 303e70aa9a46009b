/// <summary>
/// Something that the hardware back button (Escape) can close or step back from.
/// </summary>
public interface IHardwareBackable
{
	void HardwareBackAction();
}
