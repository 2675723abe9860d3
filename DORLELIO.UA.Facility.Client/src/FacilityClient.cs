/*
 * Drives facility requests over OPC UA through one OpcClient. An initialization method loads or
 * builds the communication configuration, SetServerUrls and SetUserIdentity store connection
 * settings, and Connect opens a session, browses for the Facility node and its Facility.Get method
 * and keeps both ids. Get then calls that method with a request document and turns the outputs
 * into a GetResult holding a Response, so Connect must succeed first. Request and Response wrap an
 * XDocument through Transaction. Most public methods catch exceptions and return a result with a
 * code and text instead of throwing.
 */
using Opc.Ua;
using DORLELIO.UA.Opc.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DORLELIO.UA.Facility.Client
{
    public class FacilityClient
    {
        public const string FacilityCommunicationConfigurationFileName = "DORLELIO.UA.Facility.Client.Communication.config";

        public bool IsInitialized
        {
            get
            {
                return OpcClient.IsInitialized;
            }
        }

        /// <summary>
        /// Reads false when there is no session.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return ((SessionClient)OpcClient.Session)?.Connected ?? false;
            }
        }

        /// <summary>
        /// Version of the assembly that defines the runtime type, so a subclass in another assembly
        /// reports its own; any failure yields an empty string.
        /// </summary>
        public string Version
        {
            get
            {
                try
                {
                    return System.Reflection.Assembly.GetAssembly(GetType()).GetName().Version.ToString();
                }
                catch (Exception e)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Created once in the constructor and used for all configuration, session, browse and call
        /// work.
        /// </summary>
        protected OpcClient OpcClient { get; private set; }

        /// <summary>
        /// Tried in array order by Connect; null or empty makes Connect fail with
        /// ServerUrlNotFound.
        /// </summary>
        protected string[] ServerUrls { get; private set; }
        /// <summary>
        /// Passed to every connection attempt; stays null until a SetUserIdentity overload runs.
        /// </summary>
        protected UserIdentity UserIdentity { get; private set; }
        /// <summary>
        /// Found by Connect and passed as the object id on each Get call; null until a Connect
        /// reaches that step.
        /// </summary>
        protected NodeId FacilityNodeId { get; private set; }
        /// <summary>
        /// The Facility.Get method id found under FacilityNodeId; Get passes it as the method to
        /// call.
        /// </summary>
        protected NodeId FacilityGetId { get; private set; }

        /// <summary>
        /// Shared by Connect and Disconnect so a disconnect cannot run between the steps inside
        /// Connect's locked block.
        /// </summary>
        private readonly object _connectLock = new object();

        public FacilityClient()
        {
            OpcClient = new OpcClient();
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public virtual InitializeResult Initialize(string communicationConfigurationFileName = null, string directory = null)
        {
            try
            {
                // A null or empty name falls back to FacilityCommunicationConfigurationFileName,
                // and directory is passed on as given; the OPC layer's Error and ErrorText are
                // copied into the result unchanged.
                var rv = OpcClient.ReadCommunicationConfiguration(!string.IsNullOrEmpty(communicationConfigurationFileName) ? communicationConfigurationFileName : FacilityCommunicationConfigurationFileName, directory);
                return new InitializeResult(rv.Error, rv.ErrorText);
            }
            catch (Exception e)
            {
                // Any exception becomes UnknownFacilityClientError with the exception message as
                // text.
                return new InitializeResult(ActionResult.Errors.UnknownFacilityClientError, e.Message);
            }
        }

        /// <summary>
        /// Alternative to Initialize that has the OPC layer build the configuration from the
        /// application name and URI instead of reading a file.
        /// </summary>
        public virtual InitializeResult InitializeWithoutConfigFile(string applicationName = "DORLELIO.UA.Facility.Client", string applicationUri = "urn:localhost:DORLELIO:UA:Facility.Client")
        {
            try
            {
                var rv = OpcClient.CreateCommunicationConfiguration(applicationName, applicationUri);
                return new InitializeResult(rv.Error, rv.ErrorText);
            }
            catch (Exception e)
            {
                return new InitializeResult(ActionResult.Errors.UnknownFacilityClientError, e.Message);
            }
        }

        /// <summary>
        /// Set Server Urls
        /// </summary>
        public void SetServerUrls(string[] urls)
        {
            try
            {
                // Keeps the array reference itself, so later changes the caller makes to its items
                // affect the next Connect.
                ServerUrls = urls;
            }
            catch (Exception)
            {
                // DO NOTHING
            }
        }

        /// <summary>
        /// Set User Identity
        /// </summary>
        public void SetUserIdentity()
        {
            try
            {
                // Replaces any stored identity with the parameterless UserIdentity.
                UserIdentity = new UserIdentity();
            }
            catch (Exception)
            {
                // DO NOTHING
            }
        }

        /// <summary>
        /// Set User Identity
        /// </summary>
        public void SetUserIdentity(string userName, string password)
        {
            try
            {
                // A null or empty user name falls back to the parameterless identity, and a null
                // password is sent as an empty string.
                UserIdentity = string.IsNullOrEmpty(userName) 
                    ? new UserIdentity() 
                    : new UserIdentity(userName, password ?? string.Empty);
            }
            catch (Exception)
            {
                // DO NOTHING
            }
        }

        public ConnectResult Connect()
        {
            try
            {
                // Closes any existing session first, so calling Connect again starts over instead
                // of reusing the old session.
                OpcClient.Disconnect();

                if (ServerUrls == null || ServerUrls.Length == 0)
                {
                    return new ConnectResult(ActionResult.Errors.ServerUrlNotFound);
                }

                lock (_connectLock)
                {
                    // Qualified because this result type comes from the DORLELIO.UA namespace, not
                    // from this namespace's ActionResult.
                    DORLELIO.UA.ActionResult actionResult = null;

                    // Stops at the first URL that reports code 0; if none does, the last URL's
                    // result is kept. With urls A and B where A fails and B succeeds the session
                    // is on B; if both fail, B's error is returned.
                    foreach (var url in ServerUrls)
                    {
                        actionResult = OpcClient.Connect(url, UserIdentity);

                        if (actionResult.ErrorCode == 0)
                        {
                            break;
                        }
                    }

                    if (actionResult == null)
                    {
                        return new ConnectResult(ActionResult.Errors.ServerUrlNotFound);
                    }

                    if (actionResult.ErrorCode != 0)
                    {
                        return new ConnectResult(actionResult.Error, actionResult.ErrorText);
                    }

                    // First browse, from the starting node chosen by passing null, to locate the
                    // Facility node.
                    BrowseResult browseResult = OpcClient.Browse(null);

                    if (browseResult.ErrorCode != 0)
                    {
                        // Each failure after the session opened closes it again before returning,
                        // so a failed Connect does not keep the new session open.
                        OpcClient.Disconnect();
                        return new ConnectResult(browseResult.Error, browseResult.ErrorText);
                    }

                    // Matches only the identifier's string form, so a node such as ns=2;s=Facility
                    // matches whatever its namespace index; the first match is taken.
                    var facility = browseResult.Nodes.Find(n => n.NodeId.Identifier.ToString() == "Facility");

                    if (facility == null)
                    {
                        OpcClient.Disconnect();
                        return new ConnectResult(ActionResult.Errors.OpcFacilityNodeNotFound);
                    }

                    // Set before the method lookup below, so if that lookup fails this id is
                    // already replaced while FacilityGetId keeps its earlier value.
                    FacilityNodeId = (NodeId)facility.NodeId;

                    // The Get method is searched only among the Facility node's browsed children.
                    browseResult = OpcClient.Browse(FacilityNodeId);

                    if (browseResult.ErrorCode != 0)
                    {
                        OpcClient.Disconnect();
                        return new ConnectResult(browseResult.Error, browseResult.ErrorText);
                    }

                    var facilityGet = browseResult.Nodes.Find(n => n.NodeId.Identifier.ToString() == "Facility.Get");

                    if (facilityGet == null)
                    {
                        OpcClient.Disconnect();
                        return new ConnectResult(ActionResult.Errors.OpcFacilityGetMethodNotFound);
                    }

                    FacilityGetId = (NodeId)facilityGet.NodeId;
                }

                // Reached only after both ids were found and stored.
                return new ConnectResult();
            }
            catch (Exception e)
            {
                return new ConnectResult(ActionResult.Errors.UnknownFacilityClientError, e.Message);
            }
        }

        public DisconnectResult Disconnect()
        {
            try
            {
                // Takes the same lock as Connect so a disconnect cannot interleave with its browse
                // steps; an OPC error is copied into the result.
                lock (_connectLock)
                {
                    // Qualified as the OPC client's ActionResult, since the bare name here means
                    // this namespace's class.
                    DORLELIO.UA.Opc.Client.ActionResult actionResult = OpcClient.Disconnect();
                
                    if (actionResult.ErrorCode != 0)
                        return new DisconnectResult(actionResult.Error, actionResult.ErrorText);
                }

                return new DisconnectResult();
            }
            catch (Exception e)
            {
                return new DisconnectResult(ActionResult.Errors.UnknownFacilityClientError, e.Message);
            }
        }

        public GetResult Get(Request request)
        {
            try
            {
                if (request == null)
                {
                    return new GetResult(ActionResult.Errors.RequestNotDefined);
                }

                // Sends the request document as one string argument from XDocument.ToString, or
                // null when the request has no document, using the ids stored by Connect.
                CallResult callResult = OpcClient.Call(FacilityNodeId, FacilityGetId, new object[] { request.Document?.ToString() });

                if (callResult.ErrorCode != 0)
                {
                    return new GetResult(callResult.Error, callResult.ErrorText);
                }

                // Output layout read here: index 0 an int code, index 1 text, index 2 response
                // XML. Missing or differently typed entries become null, e.g. a long at index 0
                // gives null because the as int? cast fails.
                int? errorCode = callResult.OutputArguments.Count > 0 ? callResult.OutputArguments[0] as int? : null;
                string errorText = callResult.OutputArguments.Count > 1 ? callResult.OutputArguments[1] as string : null;
                XDocument responseDocument = null;

                // Only a present, non-null third output is parsed; a non-null exception from
                // TryParseDocument is treated as a parse failure and reported as
                // CouldNotParseOutputXmlDocument.
                if (callResult.OutputArguments.Count > 2 && callResult.OutputArguments[2] != null)
                {
                    Exception exception = XmlManager.TryParseDocument(callResult.OutputArguments[2] as string, out responseDocument);

                    if (exception != null)
                    {
                        return new GetResult(ActionResult.Errors.CouldNotParseOutputXmlDocument, exception.Message);
                    }
                }

                // The server's code passes through, -1 when absent, and a Response is attached
                // even if its document is null. Outputs 0, null and a Transaction XML string give
                // ErrorCode 0, ErrorText null and a parsed Response.
                return new GetResult(errorCode ?? -1, errorText, new Response(responseDocument));
            }
            catch (Exception e)
            {
                return new GetResult(ActionResult.Errors.UnknownFacilityClientError, e.Message);
            }
        }
    }

    /// <summary>
    /// Result of Get: the int constructor carries the server's code, text and Response, while the
    /// Enum constructor covers local failures and leaves Response null.
    /// </summary>
    public class GetResult : ActionResult
    { 
        public Response Response { get; private set; }

        public GetResult(int errorCode, string errorText, Response response) : base(errorCode, errorText)
        {
            Response = response;
        }

        public GetResult(Enum error, string errorText = null) : base(error, errorText)
        {
        }
    }

    public class Request : Transaction
    {
        /// <summary>
        /// Builds a new document whose TransactionId is a fresh Guid string.
        /// </summary>
        public Request(string requestName, string facilityName, string operation) : base(requestName, Guid.NewGuid().ToString(), facilityName, operation)
        {
        }

        /// <summary>
        /// Wraps an existing document without checking its shape.
        /// </summary>
        public Request(XDocument document) : base(document)
        {
        }
    }

    /// <summary>
    /// Reads the server's outcome from the Result element's ErrorCode, ErrorType and ErrorText
    /// value children.
    /// </summary>
    public class Response : Transaction
    {
        public const string Element_Result = "Result";

        public const string Attribute_ErrorCode = "ErrorCode";
        public const string Attribute_ErrorType = "ErrorType";
        public const string Attribute_ErrorText = "ErrorText";

        public XElement ResultElement 
        {
            get
            {
                // GetElement only returns elements that have child elements, so a Result element
                // with no value children reads as null here.
                return GetElement(Element_Result);
            }
        }

        /// <summary>
        /// A missing Result, a missing ErrorCode child or non-integer text all give -1; text 7
        /// gives 7 and text abc gives -1.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                try
                {
                    string value = GetAttribute(ResultElement, Attribute_ErrorCode);

                    if (value != null && int.TryParse(value, out int errorCode))
                    {
                        return errorCode;
                    }

                    return -1;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Same parsing as ErrorCode, applied to the ErrorType child.
        /// </summary>
        public int ErrorType
        {
            get
            {
                try
                {
                    string value = GetAttribute(ResultElement, Attribute_ErrorType);

                    if (value != null && int.TryParse(value, out int errorCode))
                    {
                        return errorCode;
                    }

                    return -1;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        public string ErrorText
        {
            get
            {
                try
                {
                    // Null when the Result element or its ErrorText child is absent.
                    return GetAttribute(ResultElement, Attribute_ErrorText);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public Response(XDocument document) : base(document)
        {
        }
    }

    /// <summary>
    /// Base of Request and Response over one XDocument whose root is Transaction, with
    /// TransactionId and RequestName value children and a Facility child holding FacilityName and
    /// Operation. Throughout this class an attribute is a child element holding only text, and an
    /// element is a child that has child elements of its own; the getters keep the two apart by
    /// that test.
    /// </summary>
    public abstract class Transaction
    {
        public const string Element_Transaction = "Transaction";
        public const string Element_Facility = "Facility";

        public const string Attribute_TransactionId = "TransactionId";
        public const string Attribute_RequestName = "RequestName";
        public const string Attribute_FacilityName = "FacilityName";
        public const string Attribute_Operation = "Operation";

        /// <summary>
        /// Settable, so every accessor reads the current document; with no document the accessors
        /// below return null or 0, or do nothing.
        /// </summary>
        public XDocument Document { get; set; }

        public XElement TransactionElement
        {
            get
            {
                return Document?.Root;
            }
        }

        public XElement FacilityElement 
        { 
            get
            {
                // Uses XElement.Element directly, so unlike GetElement it finds a Facility child
                // even when that child has no children.
                return TransactionElement?.Element(Element_Facility);
            }
        }

        public string TransactionId
        {
            get
            {
                try
                {
                    return GetAttribute(TransactionElement, Attribute_TransactionId);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public string RequestName
        {
            get
            {
                try
                {
                    return GetAttribute(TransactionElement, Attribute_RequestName);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public string FacilityName
        {
            get
            {
                try
                {
                    return GetAttribute(FacilityElement, Attribute_FacilityName);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public string Operation
        {
            get
            {
                try
                {
                    return GetAttribute(FacilityElement, Attribute_Operation);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public Transaction(XDocument document)
        {
            Document = document;
        }

        public Transaction(string requestName, string requestId, string facilityName, string operation)
        {
            // Order matters: the root must exist before its values are set and Facility before its
            // values, because SetAttribute silently skips a null element. The result is
            // Transaction holding TransactionId, RequestName and Facility, the last holding
            // FacilityName and Operation.
            Document = new XDocument();
            Document.Add(new XElement(Element_Transaction));

            SetAttribute(TransactionElement, Attribute_TransactionId, requestId);
            SetAttribute(TransactionElement, Attribute_RequestName, requestName);

            TransactionElement?.Add(new XElement(Element_Facility));

            SetAttribute(FacilityElement, Attribute_FacilityName, facilityName);
            SetAttribute(FacilityElement, Attribute_Operation, operation);
        }

        /// <summary>
        /// Adds to the given parent or by default to the root; returns null when neither exists or
        /// the add throws, otherwise the element passed in.
        /// </summary>
        public XElement AddElement(XElement element, XElement parentElement = null)
        {
            try
            {
                parentElement = parentElement ?? TransactionElement;

                if (parentElement == null)
                {
                    return null;
                }

                parentElement.Add(element);
                return element;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public XElement AddElement(string elementName, XElement parentElement = null)
        {
            try
            {
                return AddElement(new XElement(elementName), parentElement);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Adds a container and then count empty children under it; zero or a negative count gives
        /// an empty list with the container still added, and a failure partway returns null while
        /// leaving the children already added in place.
        /// </summary>
        public IList<XElement> AddElementsAsList(string listName, string elementName, int count, XElement parentElement = null)
        {
            try
            {
                XElement listElement = AddElement(listName, parentElement);

                if (listElement == null)
                {
                    return null;
                }

                List<XElement> list = new List<XElement>();

                for (int i = 0; i < count; i++)
                {
                    XElement element = AddElement(elementName, listElement);

                    if (element == null)
                    {
                        return null;
                    }

                    list.Add(element);
                }

                return list;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the table element detached and attaches it last, so a failure while reading rows
        /// leaves the document unchanged. Each row becomes a record with one value child per
        /// column, null and DBNull becoming empty text; columns Id and Name with row 1 and DBNull
        /// give a record with Id 1 and an empty Name.
        /// </summary>
        public XElement AddElementAsTable(System.Data.DataTable dataTable, string tableName, string recordName, XElement parentElement = null)
        {
            try
            {
                if (dataTable == null)
                {
                    return null;
                }

                XElement tableElement = new XElement(tableName);

                foreach (System.Data.DataRow dataRow in dataTable.Rows)
                {
                    XElement recordElement = new XElement(recordName);
                    tableElement.Add(recordElement);

                    foreach (System.Data.DataColumn dataColumn in dataTable.Columns)
                    {
                        object value = dataRow[dataColumn];
                        string stringValue = value != null && value != System.DBNull.Value ? value.ToString() : "";

                        SetAttribute(recordElement, dataColumn.ColumnName, stringValue);
                    }
                }

                return AddElement(tableElement, parentElement);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Overwrites the first existing child of that name, otherwise creates one, so repeated
        /// calls never duplicate it. A null element is ignored, and a null value makes the
        /// XElement.Value setter throw, which is swallowed.
        /// </summary>
        public void SetAttribute(XElement element, string attributeName, string attributeValue)
        {
            try
            {
                if (element == null)
                {
                    return;
                }

                XElement attribute = element.Element(attributeName);

                if (attribute == null)
                {
                    attribute = AddElement(attributeName, element);
                    
                    if (attribute == null)
                    {
                        return;
                    }
                }

                attribute.Value = attributeValue;
            }
            catch (Exception)
            {
                // DO NOTHING
            }
        }

        /// <summary>
        /// Returns only children that have child elements, so value children written by
        /// SetAttribute are never listed; a null or empty name means children of any name. The
        /// parent defaults to the root, and a missing parent makes the query throw at once inside
        /// the try, giving null. The query is lazy, so each enumeration reflects the document as it
        /// is then.
        /// </summary>
        public IEnumerable<XElement> GetElements(string elementName, XElement parentElement = null)
        {
            try
            {
                var elements =
                (
                    from element in (!string.IsNullOrEmpty(elementName) ? (parentElement ?? TransactionElement)?.Elements(elementName) : (parentElement ?? TransactionElement)?.Elements())
                    where element.Elements().Count() > 0
                    select element
                );

                return elements;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public IEnumerable<XElement> GetElements(XElement parentElement = null)
        {
            try
            {
                return GetElements(null, parentElement);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public XElement GetElement(string elementName, XElement parentElement = null)
        {
            try
            {
                IEnumerable<XElement> elements = GetElements(elementName, parentElement);

                // First matching container child, or null.
                return elements?.FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public IEnumerable<string> GetElementNames(XElement parentElement = null)
        {
            try
            {
                var elements = GetElements(parentElement);
                // Local names of container children only, in document order, evaluated lazily.
                IEnumerable<string> elementNames = elements != null ? from element in elements select element.Name.LocalName : null;

                return elementNames;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public int GetElementCount(string elementName, XElement parentElement = null)
        {
            try
            {
                IEnumerable<XElement> elements = GetElements(elementName, parentElement);

                // Counts container children only, so value children are not counted; a missing
                // parent gives 0.
                return elements != null ? elements.Count() : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public int GetElementCount(XElement parentElement = null)
        {
            try
            {
                return GetElementCount(null, parentElement);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public XElement GetElement(string elementName, int index, XElement parentElement = null)
        {
            try
            {
                IEnumerable<XElement> elements = GetElements(elementName, parentElement);
                List<XElement> list = elements?.ToList();

                // Out-of-range indexes give null: with three matching children index 3 is null,
                // and a negative index throws inside the try and also gives null.
                return index < (list?.Count ?? 0) ? list[index] : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public XElement GetElement(int index, XElement parentElement = null)
        {
            try
            {
                return GetElement(null, index, parentElement);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public IEnumerable<XElement> GetElementsAsList(string listName, string elementName, XElement parentElement = null)
        {
            try
            {
                XElement listElement = GetElement(listName, parentElement);

                // Items added by AddElementsAsList start empty, so they are not returned here
                // until each has a value child.
                return listElement != null ? GetElements(elementName, listElement) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public IList<string> GetAttributeNames(XElement element)
        {
            try
            {
                // Names of value children only, in document order, with duplicates kept.
                IEnumerable<XElement> attributes = element != null ? from attribute in element.Elements() where attribute.Elements().Count() == 0 select attribute : null;
                IList<string> attributeNames = attributes != null ? attributes.Select(attribute => attribute.Name.LocalName).ToList() : null;

                return attributeNames;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string GetAttribute(XElement element, string attributeName)
        {
            try
            {
                var attribute = element?.Element(attributeName);

                // A missing child or one with nested elements reads null; otherwise the first
                // matching child's text is returned.
                if (attribute == null || attribute.Elements().Count() > 0)
                {
                    return null;
                }

                return attribute.Value;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reverse of AddElementAsTable: column names come from the first record's value children,
        /// all columns are string typed, and each record fills its row by name. A missing table, no
        /// records, or a first record with no value children yields null. Round-tripping the Id and
        /// Name example gives back Id as the string 1 and Name as an empty string rather than
        /// DBNull.
        /// </summary>
        public System.Data.DataTable GetElementsAsTable(string tableName, string elementName, XElement parentElement = null)
        {
            try
            {
                XElement tableElement = GetElement(tableName, parentElement);

                if (tableElement == null)
                {
                    return null;
                }

                IEnumerable<XElement> elements = GetElements(elementName, tableElement);

                if ((elements != null ? elements.Count() : 0) == 0)
                {
                    return null;
                }

                XElement firstElement = elements.First();
                IList<string> attributeNames = GetAttributeNames(firstElement);

                if (attributeNames?.Count == 0)
                {
                    return null;
                }

                System.Data.DataTable dataTable = new System.Data.DataTable(tableName);

                foreach (string attributeName in attributeNames)
                {
                    dataTable.Columns.Add(attributeName);
                }

                foreach (XElement element in elements)
                {
                    System.Data.DataRow dataRow = dataTable.NewRow();

                    foreach (System.Data.DataColumn column in dataTable.Columns)
                    {
                        string value = GetAttribute(element, column.ColumnName);

                        dataRow[column] = value;
                    }

                    dataTable.Rows.Add(dataRow);
                }

                return dataTable;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
