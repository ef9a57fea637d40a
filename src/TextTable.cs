using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A table read from a tab-separated text file in Resources: a row a line, columns name, kai, ko.
/// </summary>
public class TextTable
{
    public List<Row> list=new List<Row>();

    public class Row
    {
        public string name;
        public string kai;
        public string ko;
    }

    public static TextTable Load(string filename)
    {
        TextTable table=new TextTable();
        foreach(string line in Resources.Load<TextAsset>(filename).text.TrimEnd('\r','\n').Split('\n'))
        {
            string[] cols=(line.TrimEnd('\r')+"\t\t").Split('\t');
            table.list.Add(new Row{name=cols[0],kai=cols[1],ko=cols[2]});
        }
        return table;
    }
}
