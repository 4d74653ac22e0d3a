// Stands in for CarouselView.FormsPlugin.Abstractions.CarouselViewOrientation (CarouselView.FormsPlugin): the swipe direction.
namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical
    }
}
