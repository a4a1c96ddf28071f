/*
 * Declares Sys, an empty public class with no fields or methods.
 */
namespace IxriTix.Win32
{
	public class Sys
	{
	}
}
