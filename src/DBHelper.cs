/*
 * Copies a bundled SQLite database from streaming assets into persistent storage on first use,
 * opens it, and reads and writes its LinkList table. connectDB must succeed before any other
 * method, since each one builds its command from the shared dbcon. dbcmd and reader are also
 * shared fields: each call replaces them and closeDB releases them. Failures inside the query
 * methods are logged and swallowed, so callers get an empty string, an empty or partial list, or
 * zero rather than an exception.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class DBHelper : MonoBehaviour
{
    private static readonly string TABLE_LINK_LIST = "LinkList";
    /// <summary>
    /// Ordinal 0 is id. The insert names only indices 1 to 3, so it supplies no id value.
    /// </summary>
    private static readonly string[] COLUMNS_LINK_LIST = new string[] { "id", "name", "url", "iconUrl" };
    private string connection;
    /// <summary>
    /// Overwritten by every query method and read only by that same call.
    /// </summary>
    private string sql;

    private String dbName = "BelnenorDB.db";

    SqliteConnection dbcon;
    IDbCommand dbcmd;
    /// <summary>
    /// Hold the most recent command and reader until the next call replaces them or closeDB
    /// releases them.
    /// </summary>
    IDataReader reader;


    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Returns "connected" or "not connected" from the connection state, or an empty string when
    /// any step throws, such as a missing source file.
    /// </summary>
    public string connectDB()
    {
        string result = string.Empty;
        try
        {
            string filepath = Path.Combine(Application.persistentDataPath, dbName);
            String originPath = Path.Combine(Application.streamingAssetsPath, dbName);

            // Copying only when the file is absent keeps data written by earlier runs.
            if (!File.Exists(filepath))
            {

                if (Application.platform == RuntimePlatform.Android)
                {
                    //원본 파일을 읽기 위해 WWW 클래스를 이용합니다.
                    WWW www = new WWW(originPath);
                    // Spins until the read finishes, so the bytes are complete before they are
                    // written out.
                    while (!www.isDone ) { }
                    //읽어온 파일 바이트를 복사해줍니다.
                    File.WriteAllBytes(filepath, www.bytes);
                }
                else
                {
                    // Passing true overwrites any file already at the destination.
                    File.Copy(originPath, filepath, true);
                }


            }
            connection = "URI=file:" + filepath;
            Debug.Log("Stablishing connection to: " + connection);

            dbcon = new SqliteConnection(connection);
            dbcon.Open();

            if (dbcon.State == ConnectionState.Open)
            {
                result = "connected";
            }
            else
            {
                result = "not connected";
            }

        }
        catch (Exception e)
        {
	      Debug.Log(e);
            Debug.Log("not open");
        }

        return result;
    }

    /// <summary>
    /// Requires a connection from connectDB, because reader and dbcmd are null-checked but dbcon is
    /// not. The reader closes first, then the command is disposed, then the connection closes.
    /// </summary>
    public void closeDB()
    {

        if (reader != null) reader.Close();
        reader = null;
        if (dbcmd != null) dbcmd.Dispose();
        dbcmd = null;
        dbcon.Close();
        dbcon = null;

	Debug.Log("closed");
    }


    /// <summary>
    /// Each row becomes a LinkInfo built from ordinals 1 to 3 as name, url and iconUrl; id is not
    /// kept. An empty table yields an empty list, and a throw partway through returns the rows read
    /// so far.
    /// </summary>
    public List<LinkInfo> getLinkList()
    {
        List<LinkInfo> list = new List<LinkInfo>();
        try
        {
            sql = "SELECT * FROM " + TABLE_LINK_LIST;
            dbcmd = dbcon.CreateCommand();
            dbcmd.CommandText = sql;
            reader = dbcmd.ExecuteReader();

            while (reader.Read())
            {
                LinkInfo  info = new LinkInfo();
		        info.setName(reader.GetString(1));
		        info.setUrl(reader.GetString(2));
		        info.setIconUrl(reader.GetString(3));

                list.Add(info);
            }


        }
        catch (Exception e)
        {
	      Debug.Log(e);
        }

        return list;
    }

    public void addLinkInfoToList(string name, string url, string iconUrl)
    {
        try
        {
            sql = "INSERT INTO " + TABLE_LINK_LIST + "("
                    + COLUMNS_LINK_LIST[1] + "," + COLUMNS_LINK_LIST[2] + "," +
                        COLUMNS_LINK_LIST[3] + ") VALUES (@name, @url, @iconUrl)";
            dbcmd = dbcon.CreateCommand();
            dbcmd.CommandText = sql;
            // Values are bound as parameters rather than spliced into the SQL, and addParameter
            // turns a null value into an empty string.
            addParameter("@name", name);
            addParameter("@url", url);
            addParameter("@iconUrl", iconUrl);
            reader = dbcmd.ExecuteReader();

        }
        catch (Exception e)
        {
	      Debug.Log(e);
        }

    }

    /// <summary>
    /// Attaches the parameter to whatever dbcmd currently holds, so the caller must create the
    /// command first.
    /// </summary>
    private void addParameter(string parameterName, string value)
    {
        IDbDataParameter parameter = dbcmd.CreateParameter();
        parameter.ParameterName = parameterName;
        parameter.Value = value ?? string.Empty;
        dbcmd.Parameters.Add(parameter);
    }

    public void deleteRows(string tableName)
    {
        try
        {
            // Quotes the name as an identifier and doubles any embedded quotes, so my"t becomes
            // "my""t". A null name becomes "", which fails and is logged. Every row in the named
            // table is removed.
            sql = "delete from \"" + (tableName ?? string.Empty).Replace("\"", "\"\"") + "\"";
            dbcmd = dbcon.CreateCommand();
            dbcmd.CommandText = sql;
            reader = dbcmd.ExecuteReader();

        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

    }

    /// <summary>
    /// Counts by stepping through every row of LinkList. Returns 0 if the query fails, or the count
    /// reached so far if it fails partway.
    /// </summary>
    public int rowCheck()
    {
        int rows = 0;
        try
        {
            sql = "SELECT * FROM " + TABLE_LINK_LIST;
            dbcmd = dbcon.CreateCommand();
            dbcmd.CommandText = sql;
            reader = dbcmd.ExecuteReader();

            while (reader.Read())
            {
                rows++;
            }

            Debug.Log(TABLE_LINK_LIST + " rows = " + rows);


        }
        catch (Exception e)
        {
            Debug.Log(e);
        }


        return rows;
    }



}
