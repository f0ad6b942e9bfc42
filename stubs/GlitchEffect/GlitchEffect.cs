// Stand-in for the GlitchEffect camera effect (global namespace): a behaviour only switched on and off; renders nothing.
public class GlitchEffect : ImageEffectBase
{
}
