/*
 * Holds sheet rows in memory. InfoDoc keeps them in file order and serves them by index,
 * KeyedInfoDoc also indexes them by the value of one column, and InfoDocRow converts single cells
 * to requested types. GetCell throws on a missing column or an unconvertible value, while
 * ValidateCell and TryGetCell log and return false instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class InfoDoc : IEnumerable<InfoDocRow>
{
    protected List<InfoDocRow> allRowData;

    public InfoDoc(List<Dictionary<string, object>> data)
    {
        allRowData = new List<InfoDocRow>();
        foreach ( var row in data )
        {
            allRowData.Add(new InfoDocRow(row));
        }
    }

    IEnumerator IEnumerable.GetEnumerator() 
    {
        return GetEnumerator();
    }

    public InfoDocRow GetRow(int index)
    {
        // Out-of-range indices give null rather than throwing, so callers must null-check the
        // result.
        if (index < 0 || index >= GetRowCount()) { return null; }
        return allRowData[index];
    }

    public List<InfoDocRow> GetAllRows()
    {
        // Returns a new list, so callers can reorder it without affecting the doc; the row objects
        // themselves are shared.
        return new List<InfoDocRow>(allRowData);
    }

    public int GetRowCount()
    {
        return allRowData.Count;
    }

    public IEnumerator<InfoDocRow> GetEnumerator() 
    {
        return allRowData.GetEnumerator();
    }
}

public class KeyedInfoDoc : InfoDoc, IEnumerable<KeyValuePair<string, InfoDocRow>>
{
    protected Dictionary<string, InfoDocRow> allKeyedRowData;

    public KeyedInfoDoc(List<Dictionary<string, object>> data, string keyColumnName) : base(data)
    {
        allKeyedRowData = new Dictionary<string, InfoDocRow>();
        foreach ( var row in allRowData )
        {
			// Add throws if two rows share a key value, and GetCell throws if a row lacks the key
			// column, so keys must be present in every row and unique.
			allKeyedRowData.Add(row.GetCell<string>(keyColumnName), row);
        }
    }

    IEnumerator IEnumerable.GetEnumerator() 
    {
        return GetEnumerator();
    }

    public InfoDocRow GetRow(string rowKey)
    {
        if (allKeyedRowData.ContainsKey(rowKey))
        {
            return allKeyedRowData[rowKey];
        }
        return null;
    }

    public Dictionary<string, InfoDocRow> GetAllKeyedRows()
    {
        return new Dictionary<string, InfoDocRow>(allKeyedRowData);
    }

    /// <summary>
    /// Hides the base enumerator. A foreach over a KeyedInfoDoc variable yields key/row pairs, but
    /// the same object seen as an InfoDoc yields rows in file order.
    /// </summary>
    public new IEnumerator<KeyValuePair<string, InfoDocRow>> GetEnumerator() 
    {
        return allKeyedRowData.GetEnumerator();
    }
}

public class InfoDocRow
{
    private Dictionary<string, object> rowData;

    public InfoDocRow(Dictionary<string, object> data)
    {
        rowData = data;
    }

    public Dictionary<string, object> GetRowData()
    {
        return new Dictionary<string, object>(rowData);
    }

    public bool ColumnExists(string columnName)
    {
        return rowData.ContainsKey(columnName);
    }

    public T GetCell<T>(string columnName)
    {
		// Enum types are parsed from the cell's text because Convert.ChangeType cannot produce
		// enums. Other types go through ChangeType, so a cell "12" read as int gives 12.
		if ( typeof(T).IsEnum )
		{
			return (T)Enum.Parse(typeof(T), rowData[columnName].ToString());
		}
        return (T)Convert.ChangeType(rowData[columnName], typeof(T));
    }

	public bool ValidateCell(Type cellType, string columnName)
	{
		if (!rowData.ContainsKey(columnName))
		{
			Debug.LogError(columnName + " column not found.");
			return false;
		}

		try
		{
			if ( cellType.IsEnum )
			{
				Enum.Parse(cellType, rowData[columnName].ToString());
			}
			else
			{
				Convert.ChangeType(rowData[columnName], cellType);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("ChangeType failed: " + e.ToString() + ": convert " + rowData[columnName].ToString() + " to " + cellType.ToString());
			return false;
		}

		return true;
	}

	public bool TryGetCell<T>(string columnName, out T cell)
	{
		cell = default(T);

		if (!rowData.ContainsKey(columnName))
		{
			Debug.LogError(columnName + " column not found.");
			return false;
		}

		try
		{
			if ( typeof(T).IsEnum )
			{
				cell = (T)Enum.Parse(typeof(T), rowData[columnName].ToString());
			}
			else
			{
				cell = (T)Convert.ChangeType(rowData[columnName], typeof(T));
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("ChangeType failed: " + e.ToString() + ": convert " + rowData[columnName].ToString() + " to " + typeof(T).ToString());
			return false;
		}

		return true;
	}
}
