// Stand-in for the maker's licence library (ICCSoftLicense), which is outside code and not to be
// had here. ConfidenceBounds imports its namespace and calls nothing in it, so this file only
// declares the namespace. It holds no licence logic.
namespace ICCSoftLicense
{
}
