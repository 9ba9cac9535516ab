/*
 * Defines exceptions that carry the SQLite result code that raised them. The not-null variant can
 * also report which mapped columns are non-nullable yet hold null in the offending object.
 * Constructors are protected, so instances come from the static New factories.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SQLite4Unity3d
{
	public class SQLiteException : Exception
	{
		/// <summary>
		/// Gets the result that caused this exception (= error) to be raised.
		/// </summary>
		public SQLite3.Result Result { get; private set; }

		protected SQLiteException (SQLite3.Result r, string message)
			: base(message)
		{
			this.Result = r;
		}

		public static SQLiteException New (SQLite3.Result r, string message)
		{
			return new SQLiteException (r, message);
		}
	}

	public class NotNullConstraintViolationException : SQLiteException
	{
		protected NotNullConstraintViolationException (SQLite3.Result r, string message)
			: this (r, message, null, null)
		{
		}

		protected NotNullConstraintViolationException (SQLite3.Result r, string message, TableMapping mapping, object obj)
			: base (r, message)
		{
			if (mapping != null && obj != null)
			{
				// The LINQ query is deferred, so column values are read from obj when Columns is
				// enumerated, not here. With a null mapping or obj, Columns stays null.
				this.Columns = from c in mapping.Columns
							   where !c.IsNullable && c.GetValue(obj) == null
							   select c;
			}
		}

		public IEnumerable<TableMapping.Column> Columns { get; protected set; }

		/// <summary>
		/// new hides the base New, so this overload returns the derived type.
		/// </summary>
		public static new NotNullConstraintViolationException New (SQLite3.Result r, string message)
		{
			return new NotNullConstraintViolationException (r, message);
		}
		public static NotNullConstraintViolationException New (SQLite3.Result r, string message, TableMapping mapping, object obj)
		{
			return new NotNullConstraintViolationException (r, message, mapping, obj);
		}
		public static NotNullConstraintViolationException New (SQLiteException exception, TableMapping mapping, object obj)
		{
			return new NotNullConstraintViolationException (exception.Result, exception.Message, mapping, obj);
		}
	}
}
