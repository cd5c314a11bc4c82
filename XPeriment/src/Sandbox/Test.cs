/*
 * A sandbox harness of calculation scenarios. Most methods build a Design from an XML file passed
 * through Toolkit.fromFile and load a fixed array into response 0. They then run an Anova, or
 * gather cube-plot, multiple-comparison or response-surface data, and write the result to the
 * console or to a file through Toolkit.toFile. Each step depends on the one before it: the design
 * needs responses before Anova.run, and the fitted Anova must exist before its model, degrees of
 * freedom or estimates are read. Methods that assign the design field replace the design given to
 * the constructor; run_MultipleComparison and t1 work on their own design instead.
 */
using System;
using System.Collections;
using XPeriment.Analyzis;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace XPeriment.Sandbox
{
	class Test
	{
		/// <summary>
		/// Replaced by most scenario methods; only the constructor sets it from outside.
		/// </summary>
		Design design;
		/// <summary>
		/// Base folder that file names are appended to for test inputs and their output files.
		/// </summary>
		string testLocation = @"e:\oblevex\xperiment\test\";
		/// <summary>
		/// Second base folder, used by run_CubePlot, rs and run_MixSurface.
		/// </summary>
		string bugLocation = @"e:\oblevex\xperiment\bugs\";
		public Test( Design d)
		{
			this.design = d;
		}
		public void run_OrderDisplay()
		{
		}
		public void run_MultipleComparison()
		{
			string file = @"c:\temp\bug\bug2767.xml";
			// The Design constructor receives the result of Toolkit.fromFile, not the path itself.
			file = Toolkit.fromFile( file );
			double[] data = {10, 15,14,12, 15, 14, 19, 13, 13,9, 17, 10, 20, 12, 18, 14, 13, 16, 13 };
			Design design = new Design( file, "X" );
			design.loadResponses(0, data);
			string[] coefficientNames = {"A","B", "C","AB", "AC", "BC"};

			// The model is fitted on response 0 with three main effects and their three two-factor
			// interactions.
			Anova anova = new Anova( design, 0, coefficientNames );
			anova.run( );
			// The error degrees of freedom come from the fitted Anova, so anova.run must come
			// first.
			MultipleComparison mc = new MultipleComparison( design, 0, anova.getDf( dfType.error ) );
			mc.run( );
			string name = "A";
			mc.getDiffMatrix( name );
			int count = mc.getSignificanceGroupCount( name );
			// Prints each significance group for factor A, with indexes from 0 to count - 1.
			for( int i = 0; i < count; i ++ )
			{
				int[] colors = mc.getSignificanceGroup( name, i );
				Console.WriteLine( "Group " + i + ": " + Toolkit.ToString( colors, false ));
			}
		}
		public void run_CubePlot()
		{
			string file = testLocation + @"cube.xml";
			file = bugLocation + @"x.xml";
			file = Toolkit.fromFile( file );
			double[] data = {125d, 146d	, 147d,	135.0d, 235.0d,	154d, 	147d,	175d,	144d, 126d, 145d
					,202.0, 203.0	,204.0	,205.0	,206.0	,207.0	,199	,198};
			design = new Design( file, "X" );
			Console.WriteLine( design.fractional );
			design.loadResponses( 0, data );
			// Design-level mode is set before the cube-plot data is gathered. Each factor triple
			// is written to its own results file.
			design.setDisplayMode( DisplayMode.design );
			object[,] output = design.getCubePlotData( "BCD", 0 );
			Toolkit.toFile( testLocation + "cube_BCD.results", Toolkit.ToString( output ));

			output = design.getCubePlotData( "ABC", 0 );
			Toolkit.toFile( testLocation + "cube_ABC.results", Toolkit.ToString( output ));

			output = design.getCubePlotData( "ABD", 0 );
			Toolkit.toFile( testLocation + "cube_ABD.results", Toolkit.ToString( output ));
		}
		public void run_MixGroups()
		{
			string file = testLocation + @"mix.xml";
			file = Toolkit.fromFile( file );
			design = new Design( file, "X" );
			double[] data = {101, 102,103, 104, 105, 106, 202, 203, 204, 205, 206, 207, 199,198, 197};
			design.loadResponses( 0, data );
			// Each row holds a group name in column 0 and a string array of coefficient names in
			// column 1. One Anova is run per group and written to mix_<i>.results.
			object[,]  groups = design.getColumnGroups( );
			for( int i = 0; i < groups.GetLength(0); i ++ )
			{
				string name = (string) groups[i,0];
				string[] cols = (string[]) groups[i, 1 ];
				Anova anova = new Anova( design, 0, cols );
				anova.run( );
				Toolkit.toFile( testLocation + "mix_" + i + ".results", anova.dump() );
			}

		}
		public void run_discrete_anova()
		{
			string file_prefix = "discrete";
			string filename = @"E:\Oblevex\XPeriment\test\" + file_prefix + ".xml";

			filename = Toolkit.fromFile( filename );
			design = new Design( filename, "X" );
			double[] responses = { 140.0, 116.0, 146.0, 126.0, 101.0, 107.0, 148.0
				, 119	,130	,127	,150	,122	,100	,108	,124};
			design.loadResponses( 0, responses );
			string[] coefficientNames = {"A","B", "C","AB", "AC", "BC"};

			Hashtable x = null;
			Hashtable itov = null;
			// Design-level mode and index order are set so the console dump lists the runs in
			// standard order.
			design.setDisplayMode( DisplayMode.design );
			design.sortRunsByIndex( );
			Console.WriteLine( "****\n" + design.dumpRuns( ) );
			// Both hashtables start as null and are filled through the ref arguments.
			design.generateCategoryX( coefficientNames, ref x, ref itov );
			Anova anova = new Anova( design, 0, coefficientNames );
			anova.run( );
			// After the fit, the coefficient names are replaced by the Anova's coefficient
			// factors.
			coefficientNames = anova.getCoeffFactors( );
			string output = anova.dump( );
			filename = @"E:\Oblevex\XPeriment\test\" + file_prefix + ".results";
			Toolkit.toFile( filename, output );

		}
		/// <summary>
		/// Prints each run in index order with its predicted value. It then prints 20 runs picked
		/// at random, with repeats possible, from indexes 0 to nRuns - 1. The generator is seeded
		/// from the current millisecond, so the seed is 0 to 999.
		/// </summary>
		public void t1( Anova anova, Design design )
		{
			int nRuns = design.getRunCount( );
			for( int i = 0; i < nRuns; i ++ )
			{
				Run r = null;
				r = design.getRun(RunSortOrder.index, i );
				Console.WriteLine( r + "\t:\t" + anova.getYpred ( r ) );
			}
			Console.WriteLine( "***RANDOM***:" );
			Random R = new Random( DateTime.Now.Millisecond );
			for( int i = 0; i < 20; i ++ )
			{
				  int rand = R.Next( nRuns );
					Run  r = design.getRun(RunSortOrder.index, rand );
					Console.WriteLine( r + "\t:\t" + anova.getYpred ( r ) );
			}
		}
		public void run_anova()
		{
			string file_prefix = "mix_d";
			string file_prefix_prefix = @"";
			double[] responses = { 	6,	23,	45,	67,	33, 34, 35, 20, 21, 22, 23, 24};
			string filename = testLocation + file_prefix_prefix + file_prefix + ".xml";
			design = new Design( Toolkit.fromFile( filename ), "X" );
			design.loadResponses( 0, responses );

			int nGroups = design.getColumnGroupCount( );
			int index = 0;
			// The first column group supplies the model's coefficient names.
			string[] coefficientNames = design.getColumnGroup( index );
			Anova anova = new Anova( design, 0, coefficientNames );
			anova.run( );
			// Writes the model, then one line per run: the run, its response 0 and the Anova's
			// estimate.
			string output = Toolkit.ToString( anova.getModel(), false ) + "\n\n";
			for( int i = 0; i < design.getRunCount( ); i ++ )
			{
				Run r = design[i];
				output = output + r + "\t" + r.getResponse( 0 ) + "\t" + anova.getYest( design[i] ) + "\n";
			}
			// Repeats the same listing after switching to design-level mode, so the file holds
			// both views one after the other.
			design.setDisplayMode( DisplayMode.design );
			output = output + "\n************************\n" +
				Toolkit.ToString( anova.getModel( ), false ) + "\n\n";
			for( int i = 0; i < design.getRunCount( ); i ++ )
			{
				Run r = design[i];
				output = output + r + "\t" + r.getResponse( 0 ) + "\t" + anova.getYest( design[i] ) + "\n";
			}
			Toolkit.toFile( testLocation + file_prefix_prefix + file_prefix + ".txt", output );
		}
		public void rs()
		{
			string file_prefix = @"bug3015\t1";
			string filename = bugLocation + file_prefix + ".xml";
			design = new Design( Toolkit.fromFile( filename ), "X" );
			double[] responses = { 84.9, 76.8, 81.3, 56.6, 73.4, 69.7, 88.7, 98.7, 96.4, 96.8, 87.5, 96.1, 90.5 };
			design.loadResponses( 0, responses );

			int nGroups = design.getColumnGroupCount( );
			int index = 0;
			string[] coefficientNames = design.getColumnGroup( index );
			object[,] groups = design.getColumnGroups( );
			// Replaces the group's names with an explicit two-factor quadratic model: A, B, AB,
			// AA, BB.
			coefficientNames = new string[] { "A", "B", "AB", "AA", "BB" };
			Anova anova = new Anova( design, 0, coefficientNames );
			anova.run( );
			double[] means = anova.getMeans(true);
			
			Console.WriteLine( "MEANS: " + Toolkit.ToString( means, false ) );

			Console.WriteLine( "MODEL: " + Toolkit.ToString( anova.getModel(), false ) );
			// Builds a response-surface matrix over factors A and B in actual-value mode. It uses
			// the fitted model, the means and the same coefficient names.
			double[,] matrix = design.getRSMatrix(
				DisplayMode.values, 25, "A", "B", 
				new double[] {double.NaN, double.NaN },
				anova.getModel( ), means, coefficientNames );
			Toolkit.toFile( bugLocation + file_prefix + "_rs.results", Toolkit.ToString( matrix ) );
	
		}
		public void velbelio(int example)
		{
			// Each case loads its own file and passes its own label as the second Design argument.
			switch( example )
			{
				case 1:
				{
					string file = @"E:\Oblevex\XPeriment\bugs\velbelio\Anova_BeispielSkript1\Anova_BeispielSkript1" ;
					string file_in = file + ".xml";
					string file_out = file + ".results";
					design = new Design( Toolkit.fromFile( file_in ), "ex1" );
					double[] responses = {25.0, 45.0, 50.0, 42.0, 62.0, 52.0, 62.0, 80.0, 88.0,
																30.0, 42.0, 55.0, 38.0, 58.0, 62.0, 55.0, 75.0, 95.0 };
					design.loadResponses( 0, responses );
					string[] coefficientNames = { "A", "B", "AB" };
					Anova anova = new Anova( design, 0, coefficientNames );
					anova.run( );
					string output = anova.dump( ) + "\n\n";
					// Case 1 also appends the AB cube-plot data, the model and the coefficient
					// factors.
					object[,] data = design.getCubePlotData( "AB", 0 );
					output += Toolkit.ToString( data );
					output = output + Toolkit.ToString( anova.getModel(), false ) + "\n";
					output = output + Toolkit.ToString( anova.getCoeffFactors(), false ) + "\n";
					Toolkit.toFile( file_out, output );
					break;
				}
				case 2:
				{
					string file = @"E:\Oblevex\XPeriment\bugs\velbelio\Factorial_1Center\Factorial_1Center" ;
					string file_in = file + ".xml";
					string file_out = file + ".results";
					design = new Design( Toolkit.fromFile( file_in ), "ex2" );
					double[] responses = { 9.0, 4.0, 8.0, 2.0, 11.0, 5.0, 9.0, 3.0, 6.7,
						6.2, 6.4 };
					design.loadResponses( 0, responses );
					string[] coefficientNames = { "A", "B", "C" };
					Anova anova = new Anova( design, 0, coefficientNames );
					anova.run( );
					string output = anova.dump( ) + "\n\n";
					Toolkit.toFile( file_out, anova.dump( ) );
					break;
				}
				case 3:
				{
					string file = @"E:\Oblevex\XPeriment\bugs\velbelio\CC_1\CC_1" ;
					string file_in = file + ".xml";
					string file_out = file + ".results";
					design = new Design( Toolkit.fromFile( file_in ), "ex3" );
					double[] responses = { 76.5, 69.0, 80.5, 76.2, 71.4, 72.0, 65.8, 80.5, 77.6,
															 78.5, 73.2, 78.1, 78.9, 72.5, 78.0, 80.0, 79.0, 78.5, 79.0 };
					design.loadResponses( 0, responses );
					// A full quadratic model in three factors: main effects, two-factor
					// interactions and squares.
					string[] coefficientNames = { "A", "B", "C", "AB", "AC", "BC", "AA", "BB", "CC" };
					Anova anova = new Anova( design, 0, coefficientNames );
					anova.run( );
					string output = anova.dump( ) + "\n\n";
					Toolkit.toFile( file_out, anova.dump( ) );
					break;
				}
				default:
					// Any other example number returns without loading anything.
					return;
			}
		}
		public void run( )
		{
			string filename = "cc";
			string file = testLocation + filename + ".xml";
			design = new Design( Toolkit.fromFile( file ), "X" );
			double[] responses = {78.4,	75.6,	78.5,	77,	76.5,	78,	77,	79.5,	79.9,	80.3,	80,	79.7,	79.8};
			design.loadResponses( 0, responses );
			object[,]  groups = design.getColumnGroups( );
			// A quadratic model in two factors.
			string[] coefficientNames = {"A","B", "AB", "AA", "BB" };
			Anova anova = new Anova( design, 0, coefficientNames );
			anova.run( );
			string output = anova.dump( );
			Toolkit.toFile( testLocation + filename + ".results", output );
		}
		public void run_MixSurface()
		{
			string file = bugLocation + @"mix\mix.xml";
			design = new Design( Toolkit.fromFile( file ), "X" );
			double[] responses = { 2.5, 2.4, 1.9, 2.8, 1.8, 2.7, 2.0, 2.8, 1.4,		1.8, 2.4, 2.5 };
			design.loadResponses( 0, responses );
			// The goal is set before the column groups are read and the Anova is run.
			design.setGoal( DesignGoal.screeningWithInteraction );
			object[,]  groups = design.getColumnGroups( );
			Console.WriteLine( Toolkit.ToString( groups ) );
			string[] coefficientNames = {"A","B", "C"};
			Anova anova = new Anova( design, 0, coefficientNames );
			anova.run( );
			string output = anova.dump( );
			Toolkit.toFile( bugLocation + @"mix\mix.results", output );
		}
		/// <summary>
		/// Entry point that runs only velbelio example 3 against a freshly loaded design; the passed
		/// design is stored and then replaced by that example.
		/// </summary>
		public static void run( Design d )
		{
			Test test = new Test( d );
			test.velbelio( 3 );
		}
	}
}
