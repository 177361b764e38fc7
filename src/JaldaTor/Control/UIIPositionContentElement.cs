/*
 * An element placed in a content panel: set up for the panel, expose its content size, take layer
 * and content rectangles, toggle visibility, and register a dimension-change callback.
 */
namespace JaldaTor.Control
{
	public interface UIIPositionContentElement
	{
		void SetupForContentPanel();
		float ContentHeight { get; set; }
		float ContentWidth { get; set; }
		void SetLayerRect( float x, float y, float width, float height);
		void SetContentRect( float x, float y, float width, float height);
		bool IsVisible { get; set; }
		void SetChangeAction(UIContentPanelController.ContentDimensionChanged action);
	}
}
