/*
 * Declares two private lists and a project name string, with no methods of its own.
 */
using System.Collections;

public class ProjectUnits
	{
		private ArrayList unitNames;
		private ArrayList unitFiles;
		private string projectName;
	}
