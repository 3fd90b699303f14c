/*
 * On construction, replaces the process-wide Console output with this writer, then hands each
 * Write(string) and WriteLine(string) call to the delegates set through cbWrite and cbWriteLine.
 */
using System;
using System.IO;
using System.Text;

namespace SolreRen.UtilityClasses
{
	class ConsoleOutputOverride : TextWriter
	{
		public delegate void ParmString(string Text);

		#region Private variabler

		event ConsoleOutputOverride.ParmString eWrite;
		event ConsoleOutputOverride.ParmString eWriteLine;

		#endregion Private variabler

		// Constructurs

		#region Constructors

		public ConsoleOutputOverride()
		{
			// Takes effect immediately, so cbWrite and cbWriteLine need to be set before anything
			// writes to the console.
			Console.SetOut(this);
		}

		public ParmString cbWrite
		{
			get { return eWrite; }
			set { eWrite = value; }
		}

		public ParmString cbWriteLine
		{
			get { return eWriteLine; }
			set { eWriteLine = value; }
		}

		#endregion Constructors

		// Properties

		#region Properties

		public override Encoding Encoding
		{
			get { return Encoding.Default; }
		}

		public override void Write(string value)
		{
			eWrite(value);
		}

		public override void WriteLine(string value)
		{
			eWriteLine(value);
		}

		#endregion Properties
	}
}
