/*
 * Reads named columns of the current row of an open DbDataReader as bool, double, long, int or
 * string values. The reader comes from the constructor or from SetDataReader, and both reject a
 * null or closed reader. Each getter looks up the column by name. It returns the type's default
 * (false, 0 or an empty string) when the value is DBNull, the reader is closed or the read throws,
 * and it writes failures to Trace instead of rethrowing.
 */
using System;
using System.Data.Common;
using System.Diagnostics;

namespace Omron.Drives.Db
{
	public class DataReaderManager
	{
		/// <summary>
		/// Reader whose current row the getters read. It stays null after the parameterless
		/// constructor, and then every getter fails inside its try block and returns its default.
		/// </summary>
		DbDataReader datareader;

		public DataReaderManager (DbDataReader reader)
		{
			if (reader == null) 
			{
				throw new ArgumentNullException ("reader", "The reader cannot be null.");
			}
							
			if (reader.IsClosed == true) 
			{
				throw new ArgumentException ("The reader has to be opened.","reader");
			}
			
			this.datareader = reader;
		}
		
		/// <summary>
		/// Leaves the reader unset, so SetDataReader must be called before the getters return data.
		/// </summary>
		public DataReaderManager ()
		{
		}
		
		/// <summary>
		/// Replaces the wrapped reader, with the same null and closed checks as the constructor.
		/// </summary>
		public void SetDataReader (DbDataReader reader)
		{
			if (reader == null) 
			{
				throw new ArgumentNullException ("reader", "The reader cannot be null.");
			}
							
			if (reader.IsClosed == true) 
			{
				throw new ArgumentException ("The reader has to be opened.","reader");
			}
			
			this.datareader = reader;
		}
		
		public bool GetBool (string fieldname)
		{
			int ordinal = -1;
			bool result = false;
			
			try
			{
				if (datareader.IsClosed == false)
				{
					// Getting the ordinal inside the IsDBNull call lets a NULL column keep the
					// default false. An unknown field name makes GetOrdinal throw, which is caught
					// below.
					if (datareader.IsDBNull (ordinal = datareader.GetOrdinal (fieldname)) == false)
					{
						result = datareader.GetBoolean (ordinal);
					}
				}
			}
			catch (Exception excthrown)
			{
				Trace.WriteLine ("DataReader.Manager: Error in getting data of field " + fieldname + ". Error: " + excthrown.Message);
			}
			
			return result;
		}
		
		public double GetDouble (string fieldname)
		{
			int ordinal = -1;
			double result = 0;
			
			try
			{
				if (datareader.IsClosed == false)
				{
					if (datareader.IsDBNull (ordinal = datareader.GetOrdinal (fieldname)) == false)
					{
						result = datareader.GetDouble (ordinal);
					}
				}
			}
			catch (Exception excthrown)
			{
				Trace.WriteLine ("DataReader.Manager: Error in getting data of field " + fieldname + ". Error: " + excthrown.Message);
			}
			
			return result;
		}
		
		public long GetInt64 (string fieldname)
		{
			int ordinal = -1;
			long result = 0;
			
			try
			{
				if (datareader.IsClosed == false)
				{
					if (datareader.IsDBNull (ordinal = datareader.GetOrdinal (fieldname)) == false)
					{
						// Two-byte and four-byte OLE DB integer columns are read with their typed
						// getters and widened. Any other type goes through Convert, so a boxed
						// decimal 7 becomes 7.
						switch (datareader.GetDataTypeName (ordinal))
						{
							case "DBTYPE_I2":
								result = datareader.GetInt16 (ordinal);
								break;
							
							case "DBTYPE_I4":
								result = datareader.GetInt32 (ordinal);
								break;
								
							default :
								result = Convert.ToInt64 (datareader.GetValue (ordinal));
								break;
						}
					}
				}
			}
			catch (Exception excthrown)
			{
				Trace.WriteLine ("DataReader.Manager: Error in getting data of field " + fieldname + ". Error: " + excthrown.Message);
			}
			
			return result;
		}
		
		public int GetInt32 (string fieldname)
		{
			int ordinal = -1;
			int	result = 0;
			
			try
			{
				if (datareader.IsClosed == false)
				{
					if (datareader.IsDBNull (ordinal = datareader.GetOrdinal (fieldname)) == false)
					{
						switch (datareader.GetDataTypeName (ordinal))
						{
							case "DBTYPE_I2":
								result = (Int32) datareader.GetInt16 (ordinal);
								break;
																
							default :
								// A value outside the int range, such as 3000000000, makes Convert
								// throw an OverflowException, so 0 is returned.
								result = Convert.ToInt32 (datareader.GetValue (ordinal));
								break;
						}
					}
				}
			}
			catch (Exception excthrown)
			{
				Trace.WriteLine ("DataReader.Manager: Error in getting data of field " + fieldname + ". Error: " + excthrown.Message);
			}
			
			return result;
		}
		
		public string GetString (string fieldname)
		{
			string result = string.Empty;
			int ordinal = -1;
			
			try
			{
				if (datareader.IsClosed == false)
				{
					if (datareader.IsDBNull (ordinal = datareader.GetOrdinal (fieldname)) == false)
					{
						result = datareader.GetString (ordinal);
					}
				}
			}
			catch (Exception excthrown)
			{
				Trace.WriteLine ("DataReader.Manager: Error in getting data of field " + fieldname + ". Error: " + excthrown.Message);
			}
			
			return result;
		}
	}
}
