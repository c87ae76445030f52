/*
 * Splits CSV text from a file, a stream or a string builder into records of fields. It handles
 * quoted fields, doubled quotes and quoted fields that continue past a line end. ReadRow returns
 * one record per call, and null at end of input. ReadToEnd collects all records into a dictionary
 * keyed by their second field. A '#' at the start of a field turns the rest of its line into a
 * comment.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// カンマ区切りファイル(CSV)を読み込む.
/// </summary>
public class CsvReader : IDisposable
{
    private StreamReader stream;
    /// <summary>
    /// Set while inside a quoted field. While it is set, commas are kept as text and line ends
    /// become newlines in the field. It lives on the instance, so it persists from one physical
    /// line to the next.
    /// </summary>
    private bool isQuotedField = false;

    /// <summary>
    /// デフォルトエンコーディングでCSVファイルを新規作成する.
    /// </summary>
    /// <param name="path">CSVファイルパス</param>
    public CsvReader(string path) : this(path, Encoding.Default) { }

    /// <summary>
    /// CSVファイルを新規作成する.
    /// </summary>
    /// <param name="path">CSVファイルパス</param>
    /// <param name="encoding">文字エンコーディング</param>
    public CsvReader(string path, Encoding encoding)
    {
        this.stream = new StreamReader(path, encoding);
    }

    /// <summary>
    /// CSVストリームを新規作成する.
    /// </summary>
    /// <param name="stream">CSVストリーム</param>
    public CsvReader(System.IO.Stream stream)
    {
        this.stream = new StreamReader(stream);
    }

    public CsvReader(StringBuilder data)
    {
        // The text is turned into UTF-8 bytes and read back by a StreamReader, which decodes UTF-8
        // by default, so non-ASCII command text survives.
        byte[] byteData = System.Text.Encoding.UTF8.GetBytes(data.ToString());
        System.IO.MemoryStream stream = new System.IO.MemoryStream(byteData);

        this.stream = new StreamReader(stream);
    }
    /// <summary>
    /// ストリームから現在位置から最後までを CSV形式として読み出す.
    /// </summary>
    /// <returns>行毎の配列リスト</returns>
    public Dictionary<string, List<string>> ReadToEnd()
    {
        Dictionary<string, List<string>> csvData = new Dictionary<string, List<string>>();
        List<string> record = new List<string>();

        while ((record = this.ReadRow()) != null)
        {
            // A row needs a non-empty second field to be kept. The first field is dropped, the
            // second becomes the key and the rest are the values, so a,b,c,d gives key b with
            // values c and d. A repeated key makes Dictionary.Add throw.
            if (record.Count > 1)
            {
                if(!string.IsNullOrEmpty(record[1]))
                {
                    string key = record[1];

                    List<string> lists = new List<string>();
                    for(int i=2; i<record.Count; i++)
                    {
                        lists.Add(record[i]);
                    }

                    csvData.Add(key, lists);
                }
            }
        }

        return csvData;
    }

    /// <summary>
    /// 現在の位置から一行単位で CSV形式として読み出す.
    /// </summary>
    /// <returns></returns>
    public List<string> ReadRow()
    {
        StreamReader stream = this.stream;
        string buffer = String.Empty;
        List<string> record = new List<string>();
        StringBuilder field = new StringBuilder();

        bool comment = false;

        while ((buffer = stream.ReadLine()) != null)
        {
            // iterate all character from first to end
            for (int i = 0; i < buffer.Length; i++)
            {
                char c = buffer[i];
                // A '#' at a line start, or right after a comma, starts a comment; fields already
                // read on that line are kept.
                if (i == 0 || (i > 0 && buffer[i - 1] == ','))
                {
                    if (c == '#')
                    {
                        comment = true;
                        break;
                    }
                }
                

                // if c is comma and not isQuotedField
                if (c == ',' && !isQuotedField)
                {
                    //stack row
                    Append(record, field);
                }
                else if (c == '"')
                {
                    if (!isQuotedField)
                    {
                        // An opening quote counts only at the start of an empty field.
                        if (field.Length == 0)
                        {
                            isQuotedField = true;
                            continue;
                        }
                    }
                    // A quote that ends the line closes the quoted state, so the line end then
                    // finishes the record.
                    if (i + 1 >= buffer.Length)
                    {
                        isQuotedField = false;
                        continue;
                    }
                    char next = buffer[i + 1];

                    // A doubled quote appends one quote and skips its partner, so "a""b" gives
                    // a"b.
                    if (next == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (next == ',' && isQuotedField)
                    {
                        isQuotedField = false;
                        i++;                        // skip next ','
                        Append(record, field);      // add the buffer to the row stack
                    }
                }
                else
                {
                    // c is ordinary character，simple apeend it.
                    field.Append(c);
                }
            }

            // break reading if it's end of this row
            if (isQuotedField)
            {
                // An open quote carries the field on to the next line, joined by the platform
                // newline.
                field.Append(Environment.NewLine);
            }
            else if (comment)
            {
                // A line that is all comment is skipped and reading goes on. Otherwise the fields
                // before the '#' form the record.
                comment = false;
                if (record.Count > 0)
                {
                    return record;
                }
            }
            else
            {
                // The last field has no trailing comma, so it is added here. An empty line
                // therefore gives a record of one empty string.
                record.Add(field.ToString());
                return record;
            }
        } // end while

        // At end of input a record whose quoted field is still open is dropped.
        return null;
    }

    private void Append(List<string> record, StringBuilder field)
    {
        // Empty fields are stored as empty strings, which keeps later columns at their positions.
        if (!string.IsNullOrEmpty(field.ToString()))
        {
            record.Add(field.ToString());
            field.Remove(0, field.Length);
        }
        else
        {
            record.Add(string.Empty);
        }
    }

    public void Close()
    {
        if (this.stream == null)
        {
            return;
        }

        this.stream.Close();
    }

    /// <summary>
    /// 破棄する.
    /// </summary>
    public void Dispose()
    {
        // The stream is set to null, so any later Close or Dispose returns early.
        if (this.stream == null)
        {
            return;
        }

        this.stream.Close();
        this.stream.Dispose();
        this.stream = null;
    }
}
