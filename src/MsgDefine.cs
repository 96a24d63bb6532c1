/*
 * Defines messages that carry table rows as BSON between two peers, each recording its own runtime
 * type name in klass so the receiving side can rebuild the right subclass. On sending, MsgCommit
 * serializes one row of a registered table into dataBuffer. On receiving, MsgUpdate decodes
 * dataBuffer and writes the rows into the table of the same name, using the converter registered
 * with ITableManager. MsgCreationConverter is the Json.NET hook that reads klass, creates that
 * type and fills its other fields from the same JSON.
 */
using UnityEngine;
using System;
using System.IO;
using System.Reflection;

public abstract class Msg
{
    public string klass;

    public Msg()
    {
        // Type.ToString gives the namespace-qualified type name, which MsgCreationConverter later
        // passes to Type.GetType to recreate the message.
        klass = this.GetType().ToString();
    }

    abstract public bool Execute(bool IsSending);
}

public class MsgCommit : Msg
{
    public enum Mode
    {
        All,
        Line,
    }

    public Mode mode;
    public string tableName = string.Empty;
    public uint id;

    public byte[] dataBuffer;

    /// <summary>
    /// Returns true only in Line mode for a registered table; All mode or an unknown table leaves
    /// dataBuffer unchanged and returns false, and receiving throws.
    /// </summary>
    public override bool Execute(bool IsSending)
    {
        bool ret = false;
        if(IsSending) // Sending
        {
            var table = ITableManager.GetTable(tableName);
            if (table != null)
            {
                switch (mode)
                {
                    case Mode.All:
                        break;
                    case Mode.Line:
                        {
                            var memoryStream = new MemoryStream();
                            using (var bsonWriter = new Newtonsoft.Json.Bson.BsonWriter(memoryStream))
                            {
                                // The uint id is boxed and looked up through the non-generic
                                // IDictionary indexer, so it matches the uint keys of the SQLCache
                                // registered under this name.
                                var model = table[id];

                                var serializer = new Newtonsoft.Json.JsonSerializer();
                                serializer.Serialize(bsonWriter, model);
                            }

                            // Taken after the writer's using block so the whole document has been
                            // flushed; MemoryStream.ToArray still works once the writer has closed
                            // the stream.
                            dataBuffer = memoryStream.ToArray();
                        }

                        ret = true;
                        break;
                }
            }
        }
        else // Receiving
        {
            throw new System.NotImplementedException("Commit 메시지는 서버가 클라이언트에서 보낼 수 없습니다.");
        }
        return ret;
    }
}

public class MsgUpdate : Msg
{
    public enum Mode
    {
        All,
        Line,
    }

    public Mode mode;
    public string tableName = string.Empty;
    public uint id;

    public byte[] dataBuffer;

    public override bool Execute(bool IsSending)
    {
        if (IsSending) // Sending
        {
        }
        else // Receiving
        {
            // A message with no payload returns false without touching any table; every other
            // receive path returns true, even when the table name is unknown.
            if (dataBuffer == null) return false;

            var table = ITableManager.GetTable(tableName);
            var converter = ITableManager.GetConverter(tableName);

            if (table != null)
            {
                using (var memoryStream = new MemoryStream(dataBuffer))
                using (var bsonReader = new Newtonsoft.Json.Bson.BsonReader(memoryStream))
                {
                    switch (mode)
                    {
                        case Mode.All:
                            {
                                // All mode expects one BSON document whose "table" member is an
                                // array of rows, for example {table:[row,row]}, and upserts each
                                // row under the value of its own first field.
                                var jObject = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.Linq.JObject.ReadFrom(bsonReader);

                                MemberInfo firstField = null;

                                foreach (var j in (Newtonsoft.Json.Linq.JArray)jObject["table"])
                                {
                                    var model = converter.Invoke(j);

                                    // The key field is looked up once, from the first converted
                                    // row, and reused for the rest, since the converter yields the
                                    // same type T for every row.
                                    if (firstField == null)
                                        firstField = ITableManager.GetObjectFirstField(model);

                                    object id = ((FieldInfo)firstField).GetValue(model);
                                    
                                    if (table.Contains(id))
                                    {
                                        table[id] = model;
                                    }
                                    else
                                    {
                                        table.Add(id, model);
                                    }
                                }
                            }
                            break;
                        case Mode.Line:
                            {
                                Newtonsoft.Json.Linq.JObject jObject = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.Linq.JObject.ReadFrom(bsonReader);
                                var model = converter.Invoke(jObject);
                                // Line mode keys the single row by the message's id field rather
                                // than a field of the row, replacing an existing row or adding a
                                // new one.
                                if (table.Contains(id))
                                {
                                    table[id] = model;
                                }
                                else
                                {
                                    table.Add(id, model);
                                }
                            }
                            break;
                    }
                }
            }
        }
        return true;
    }

}

public class MsgCreationConverter : Newtonsoft.Json.Converters.CustomCreationConverter<Msg>
{
    public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Load(reader);

        // Create the class based on the "klass" member
        var target = Create(objectType, jObject);

        // Populate the remaining properties.
        if (target != null)
        {
            // Set on the caller's serializer, so it stays set for later uses of it; JSON nulls
            // then leave the new message's field defaults in place.
            serializer.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            serializer.Populate(jObject.CreateReader(), target);
        }

        return target;
    }

    /// <summary>
    /// ReadJson never calls this overload; it calls the private one that receives the loaded JSON
    /// object.
    /// </summary>
    public override Msg Create(Type objectType)
    {
        throw new NotImplementedException();
    }

    private Msg Create(Type objectType, Newtonsoft.Json.Linq.JObject jObject)
    {
        Msg msg = null;
        var propertyName = jObject["klass"];
        
        if (propertyName != null && propertyName.Type == Newtonsoft.Json.Linq.JTokenType.String)
        {
            Type type = Type.GetType(propertyName.ToString());
            // A missing or non-string klass, a name Type.GetType cannot resolve, or a type that is
            // not a Msg subclass yields null, and ReadJson then returns null without populating
            // anything.
            if (type != null && type.IsSubclassOf(typeof(Msg)))
                msg = Activator.CreateInstance(type) as Msg;
        }
        return msg;
    }
}
