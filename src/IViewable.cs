/// <summary>
/// Exposes a Viewed flag alongside a View action that implementers define.
/// </summary>
public interface IViewable {
	bool Viewed { get; }

	void View();
}
