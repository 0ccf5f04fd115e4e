/*
 * Exception type adding nothing beyond System.Exception's default constructor.
 */
using System;

public class ConversionException : System.Exception
{
	public ConversionException()
	{
	}
}
