// Stand-in for the DalraBex SDK: only the three plug-in base views that the packager looks for.
namespace DalraBex.Extensions.SDK
{
    /// <summary>Base view of a plug-in that runs on its own.</summary>
    public abstract class IndependentView { }

    /// <summary>Base view of a plug-in that tracks.</summary>
    public abstract class TrackingView { }

    /// <summary>Base view of a plug-in that bills.</summary>
    public abstract class BillingView { }
}
