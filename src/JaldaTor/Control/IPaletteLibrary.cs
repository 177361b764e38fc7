/*
 * A palette library initialised with a controller; it exposes that controller and a default
 * palette.
 */
namespace JaldaTor.Control
{
	public interface IPaletteLibrary
	{
		void InitWithController(UIPaletteController controller);
		UIPaletteController Controller { get; }
		UIPalette DefaultPalette { get; }
	}
}
