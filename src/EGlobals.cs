using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Holds constants shared across the interop layer; the Mandanten flag is fixed off here.
/// </summary>
internal class EGlobals
{
	private const bool MANDANTEN_ENABLED = false;
	public const string NOT_IMPLEMENTED_EXCEPTION = "The method or operation is not implemented.";

	public static bool MandantenEnabled()
	{
		return false;
	}
}
