/// <summary>
/// Width shows one icon on a 55-wide bar; Full shows all icons on a 100-wide bar.
/// </summary>
public enum BarLayout
{
    Width = 0,
    Full = 1
}
