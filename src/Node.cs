/*
 * Loads a timed-automata system from an XML file whose root element is "nta" into an object model
 * of templates, nodes, edges and nails, and tracks which nodes and edges a traversal has covered.
 * The TASystem constructor calls ParseSystemFromXML, which keeps the global declaration and system
 * text and hands each template element to LoadTemplate. LoadTemplate creates nodes first, resolves
 * edge endpoints through a map keyed by node ID, then adds each edge to its source node's
 * OutEdges. Invariant, guard and assignment text goes through CheckSyntax, which leaves its parsed
 * result in the shared static Lists.edgeOrNodeExpression, so each caller reads that field right
 * after the call. On a Template, CoverageCheckInit must run before any CoverageUpdate call.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace TASysTest
{
  /// <summary>
  /// A template location: Invariant keeps the raw label text and invariant the parsed expression,
  /// while OutEdges is filled by LoadTemplate only after every edge of the template has been read.
  /// </summary>
  [Serializable]
  public class Node
  {
    public float X;
    public float Y;
    public string ID;
    public string Name;
    public string Invariant;
    public int Relevance;
    /// <summary>
    /// LoadTemplate sets this to "urgent", "committed" or an empty string.
    /// </summary>
    public string type;
    public List<Edge> OutEdges;
    public Expression invariant;

    /// <summary>
    /// When built by LoadTemplate this is the node's position in its template's Nodes list, from 0
    /// upward.
    /// </summary>
    public int Index;

    /// <summary>
    /// With this overload Relevance and Index stay 0 and type stays null; only OutEdges is created.
    /// </summary>
    public Node(float X, float Y, string ID, string Name, string Invariant)
    {
      this.X = X;
      this.Y = Y;
      this.ID = ID;
      this.Name = Name;
      this.Invariant = Invariant;
      this.OutEdges = new List<Edge>();
    }

    public Node(float X, float Y, string ID, string Name, string Invariant, string type)
    {
      this.X = X;
      this.Y = Y;
      this.ID = ID;
      this.Name = Name;
      this.Invariant = Invariant;
      this.type = type;
      this.OutEdges = new List<Edge>();
    }

    public Node(float X, float Y, string ID, string Name, string Invariant, int Relevance, int Index)
    {
      this.X = X;
      this.Y = Y;
      this.ID = ID;
      this.Name = Name;
      this.Invariant = Invariant;
      this.Relevance = Relevance;
      this.OutEdges = new List<Edge>();
      this.Index = Index;
    }

    public Node(float X, float Y, string ID, string Name, string Invariant, int Relevance, int Index, string type)
    {
      this.X = X;
      this.Y = Y;
      this.ID = ID;
      this.Name = Name;
      this.Invariant = Invariant;
      this.Relevance = Relevance;
      this.type = type;
      this.OutEdges = new List<Edge>();
      this.Index = Index;
    }

    /// <summary>
    /// A node with ID "id0" and name "Start" prints as "id0 (Start)"; with an empty name it prints
    /// as just "id0".
    /// </summary>
    public override string ToString()
    {
      if (Name != string.Empty)
        return ID + " (" + Name + ")";
      else
        return ID;
    }
  }

  /// <summary>
  /// A bend point of an edge, read from the x and y attributes of a nail element.
  /// </summary>
  [Serializable]
  public class Nail
  {
    public float X;
    public float Y;

    public Nail(float X, float Y)
    {
      this.X = X;
      this.Y = Y;
    }
    public override string ToString()
    {
      return "[" + X.ToString() + ", " + Y.ToString() + "]";
    }
  }

  /// <summary>
  /// A transition between two nodes: Assign and Guard hold the raw label text, while assign and
  /// guard hold the parsed expressions.
  /// </summary>
  [Serializable]
  public class Edge
  {
    public Node Source;
    public Node Target;
    public string Sync;
    public List<Nail> Nails;
    public List<Expression> assign;
    public Expression guard;
    public string Assign;
    public string Guard;
    public int Index;
    public int[] histogram;
    public RandomTime randomTime = null;

    /// <summary>
    /// EdgeCoverageCheckInit resets this to 0 for every edge of the template.
    /// </summary>
    public int takeCount = 0;  // used by coverage checks
    /// <summary>
    /// Taken from a "REL=n;" marker in the transition's comments label, or 0 when there is none.
    /// </summary>
    public int Relevance = 0;
    public int MLRelevance = 0;

    /// <summary>
    /// The parameter names cross over: the expression list Assign goes to the field assign and the
    /// string assign to the field Assign, and Guard and guard are crossed in the same way. Index
    /// stays 0 with this overload.
    /// </summary>
    public Edge(Node Source, Node Target, List<Expression>Assign, Expression Guard, string assign, string guard , string Sync, List<Nail> Nails, RandomTime randomTime)
    {
      this.Source = Source;
      this.Target = Target;
      this.assign = Assign;
      this.guard = Guard;
      this.Sync = Sync;
      this.Nails = Nails;
      this.Assign = assign;
      this.Guard = guard;
      this.randomTime = randomTime;
    }

    public Edge(Node Source, Node Target, List<Expression> Assign, Expression Guard, string assign, string guard, string Sync, List<Nail> Nails, int Index, RandomTime randomTime)
    {
      this.Source = Source;
      this.Target = Target;
      this.assign = Assign;
      this.guard = Guard;
      this.Sync = Sync;
      this.Nails = Nails;
      this.Index = Index;
      this.Assign = assign;
      this.Guard = guard;
      this.randomTime = randomTime;
    }

    public Edge(Node Source, Node Target, List<Expression> Assign, Expression Guard, string assign, string guard, string Sync, List<Nail> Nails, int Index, RandomTime randomTime, int Relevance)
    {
      this.Source = Source;
      this.Target = Target;
      this.assign = Assign;
      this.guard = Guard;
      this.Sync = Sync;
      this.Nails = Nails;
      this.Index = Index;
      this.Assign = assign;
      this.Guard = guard;
      this.randomTime = randomTime;
      this.Relevance = Relevance;
    }


    /// <summary>
    /// Prints source and target IDs with the relevance, e.g. "id0-&gt;id1(3)" for Relevance 3.
    /// </summary>
    public override string ToString()
    {
      return Source.ID + "->" + Target.ID + "(" + Relevance + ")";
    }

    public void SetMLRelevace(int MLRelevance)
    {
      this.MLRelevance = MLRelevance;
    }
  }


  /// <summary>
  /// Two parallel lists in which edge[i] belongs to histogram[i]; both the constructor and Add
  /// append to both lists so the indexes stay aligned.
  /// </summary>
  [Serializable]
  public class histogramCasheLine {
    public List<string> edge;
    public List<int[]> histogram;

    public histogramCasheLine(string edge, int[] histogram) {
      this.edge = new List<string>();
      this.histogram = new List<int[]>();

      this.edge.Add(edge);
      this.histogram.Add(histogram);
    }

    public histogramCasheLine() {
      this.edge = new List<string>();
      this.histogram = new List<int[]>();
    }

    public void Add(string edge, int[] histogram) {
      this.edge.Add(edge);
      this.histogram.Add(histogram);
    }
  }
  /// <summary>
  /// A template consists of a set of Nodes and Edges
  /// the template will have a designated initial node, 
  /// that node will have to be part of the provided set of nodes.
  /// the template also has a reference to a node wihch is considered to be the currently active node
  /// (this is used when templates are traversed).
  /// </summary>
  [Serializable]
  public class Template
  {
    public string Name;
    public string Declaration;
    public string Parameter;
    public Node InitialNode;
    public Node ActiveNode;
    /// <summary>
    /// Starts at -1 in the constructor.
    /// </summary>
    public int LastTakenEdge;
    public List<Node> Nodes;
    public List<Edge> Edges;
    public string ParseLog;
    public string nameOfInstance; // to create mlEdges structure

    /// <summary>
    /// Node IDs and edges not yet covered by a traversal; the coverage methods only remove from
    /// these lists after initialisation.
    /// </summary>
    public List<string> NodesToVisit;
    public List<Edge> EdgeToVisit;

    // Additional information for bounded model
    public Declaration declaration;
    public Dictionary<string, string> referencies;

    public Template()
    {
      this.Nodes = new List<Node>();
      this.Edges = new List<Edge>();
      this.ParseLog = string.Empty;
      this.NodesToVisit = new List<string>();
      this.EdgeToVisit = new List<Edge>();
      this.LastTakenEdge = -1;
    }
    public override string ToString()
    {
      return this.Name;
    }
    /// <summary>
    /// Each flag becomes true once its to-visit list is empty, and only the init methods set it
    /// back to false.
    /// </summary>
    public bool nodesAreSatisfied = false;
    public bool edgesAreSatisfied = false;

    // Method primarily used by test generators to visit all nodes
    // and edges in a template.
    public void NodeCoverageCheckInit()
    {
      // Fills the list with every node ID and then drops the initial node's ID, since a traversal
      // starts there. InitialNode must be set first, or reading its ID throws. Duplicate IDs
      // cannot occur for loaded templates because LoadTemplate's map rejects them.
      NodesToVisit.Clear();
      this.nodesAreSatisfied = false;
      foreach (Node n in this.Nodes)
      {
        NodesToVisit.Add(n.ID);
      }
      NodesToVisit.Remove(InitialNode.ID);
    }

    public Dictionary<string, int> PairsCnt = new Dictionary<string, int>();
    private void EdgeCoverageCheckInit()
    {
      // Besides refilling the list, this resets takeCount on every edge to 0.
      EdgeToVisit.Clear();
      this.edgesAreSatisfied = false;
      foreach (Edge e in this.Edges)
      {
        EdgeToVisit.Add(e);
        e.takeCount = 0;
      }
    }

    /// <summary>
    /// Without this call both lists stay empty, so the first update finds a count of 0 and marks
    /// coverage as satisfied at once.
    /// </summary>
    public void CoverageCheckInit()
    {
      NodeCoverageCheckInit();
      EdgeCoverageCheckInit();
    }

    // Coverage methods are primarily used from ParameterGen
    public void NodeCoverageUpdate()
    {
      // Uses ActiveNode, so the caller must move ActiveNode to the new node first. Revisiting a
      // node is harmless because Remove then finds nothing.
      NodesToVisit.Remove(this.ActiveNode.ID);
      if (NodesToVisit.Count == 0)
        nodesAreSatisfied = true;
    }
    public Queue<int> lastEdges = new Queue<int>();

    public void EdgeCoverageUpdate(Edge e)
    {
      // Removing an edge that was already removed does nothing, and the flag only changes when the
      // count reaches 0.
      EdgeToVisit.Remove(e);
      if (EdgeToVisit.Count == 0) 
        edgesAreSatisfied = true;
    }

    public void CoverageUpdate(Edge e)
    {
      // Updates nodes before edges; both rely on ActiveNode and the taken edge already reflecting
      // the step just made.
      this.NodeCoverageUpdate();
      this.EdgeCoverageUpdate(e);
    }

  }

  /// <summary>
  /// A TASystem is a set of templates
  /// it also had at global declaration
  /// </summary>
  [Serializable]
  public class TASystem
  {
    public string Declaration;
    public string Script;
    public List<Template> Templates;

    public TASystem(string fileName)
    {    
      // The file is parsed at once, so load errors and missing required elements throw out of the
      // constructor.
      this.Templates = new List<Template>();
      ParseSystemFromXML(fileName);
    }

    /// <summary>
    /// Each node has an X/Y, ID (n0-nX) and a name (which is optional)
    /// The node can also have an invariant assosiated with it.
    /// it can also be marked as initial, urgent or commited
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    private Template LoadTemplate(XmlNode node)
    {
      // Builds one template in two phases: the loop creates nodes and edges in document order,
      // then name, declaration, parameter, initial node and OutEdges are set after it.
      Template t = new Template();
      Dictionary<string, Node> nodeMap = new Dictionary<string, Node>(); // For doing the assignment of references to actual nodes, faster!
      // The template must have a name element, or this line throws.
      t.ParseLog += "Attempting to read template: " + node["name"].InnerText + Environment.NewLine;

      // read all nodes and edges
      foreach (XmlNode subNode in node)
      {
        switch (subNode.Name)
        {
          case "location":
            t.ParseLog += "    " + subNode.Name + " " + subNode.Attributes["id"].InnerText + " '" + (subNode["name"] == null? string.Empty : subNode["name"].InnerText) + "' [" + subNode.Attributes["x"].InnerText + ", " + subNode.Attributes["y"].InnerText + "]" + Environment.NewLine;
            string invariant = string.Empty;
            Expression exp = null;
            int nodeRelevance = 0;
            foreach (XmlNode n in subNode)
              if (n.Name == "label")
                if (n.Attributes["kind"].InnerText == "invariant")
                {
                  invariant = n.InnerText;
                  // For "Execute(outWrongByte());" the first '(' is at 7 and the last ')' at 22,
                  // so input becomes "outWrongByte()" and the Replace leaves "Execute();", which
                  // is the text the syntax check parses.
                  if (invariant.Contains("Execute"))
                  {
                    // ex.: Execute(outWrongByte()); 
                    int functionIndStart = invariant.IndexOf('(');
                    int functionIndEnd = invariant.LastIndexOf(')');
                    string input = invariant.Substring(functionIndStart + 1, functionIndEnd - functionIndStart - 1).Trim();
                    input = invariant.Replace(input, "");
                    CheckSyntax(input);
                  }
                  else
                    CheckSyntax(invariant);
                  // exp is only replaced when parsing gave a non-null expression.
                  if (Lists.edgeOrNodeExpression != null)
                    exp = Lists.edgeOrNodeExpression;
                }
            // A second pass over the labels reads relevance from the comments label;
            // ParseRelevance returns 0 when there is no "REL=n;" marker, and a later comments
            // label overwrites an earlier one.
            foreach (XmlNode n in subNode)
              if (n.Name == "label") {
                if (n.Attributes["kind"].InnerText == "comments") {
                  nodeRelevance = ParseRelevance(n.InnerText);
                }
              }
            // Coordinates go through int.Parse, so non-integer text throws. Index is the count
            // before adding, and urgent takes priority over committed when both are present.
            Node newNode = new Node(int.Parse(subNode.Attributes["x"].InnerText), int.Parse(subNode.Attributes["y"].InnerText), subNode.Attributes["id"].InnerText, subNode["name"] != null ? subNode["name"].InnerText : string.Empty, invariant, nodeRelevance, t.Nodes.Count, subNode["urgent"] != null ? "urgent" : subNode["committed"] != null ? "committed" : string.Empty);
            // Dictionary.Add throws on a duplicate location ID.
            nodeMap.Add(newNode.ID, newNode);
            newNode.invariant = exp;
            t.Nodes.Add(newNode);
            break;
          case "transition":
            t.ParseLog += "    " + subNode.Name + " " + subNode["source"].Attributes["ref"].InnerText + "->" + subNode["target"].Attributes["ref"].InnerText + Environment.NewLine;
            List<Nail> Nails = new List<Nail>();
            string Assignments = string.Empty;
            string Guard = string.Empty;
            Expression expGuard = null;
            List<Expression> expAssignments = null;
            string Sync = string.Empty;
            RandomTime randomTime = null;
            int edgeRelevance = 0;

            foreach (XmlNode n in subNode) switch (n.Name) {
                case "nail":
                  t.ParseLog += "        " + n.Name + " [" + n.Attributes["x"].InnerText + ", " + n.Attributes["y"].InnerText + "]" + Environment.NewLine;
                  Nails.Add(new Nail(int.Parse(n.Attributes["x"].InnerText), int.Parse(n.Attributes["y"].InnerText)));
                  break;
                case "label":
                  if (n.Attributes["kind"].InnerText == "comments") {
                    string comm = n.InnerText;
                    // For "random 50" the lookbehind needs "random" plus one non-word character,
                    // so the match is "50" and maxTime is 50; "random" without a number gives
                    // maxTime -1.
                    if (comm.Contains("random")) {
                      Regex rgx = new Regex(@"(?<=random\W)\d+");
                      Match matches = rgx.Match(comm);
                      if (matches.Success) {
                        randomTime = new RandomTime();
                        randomTime.maxTime = Convert.ToInt32(matches.Value);
                      }
                      else {
                        randomTime = new RandomTime();
                        randomTime.maxTime = -1;
                      }
                    }
                    if (comm.Contains("REL=")) {
                      edgeRelevance = ParseRelevance(n.InnerText);
                    }
                  }
                  else if (n.Attributes["kind"].InnerText == "synchronisation")
                    Sync = n.InnerText;
                  else if (n.Attributes["kind"].InnerText == "guard") {
                    Guard = n.InnerText;
                    // expGuard takes whatever CheckSyntax left, which can be null.
                    CheckSyntax(Guard);
                    expGuard = Lists.edgeOrNodeExpression;
                  }
                  else if (n.Attributes["kind"].InnerText == "assignment") {
                    Assignments = n.InnerText;
                    // Each line of the label is one entry. Lines with Execute stay whole, apart
                    // from a trailing comma; other lines are split at commas outside parentheses,
                    // so "x = f(a, b), y = 0" gives "x = f(a, b)" and " y = 0", because the comma
                    // inside f(...) is followed by an unmatched ')'.
                    string[] singleAssigments = Assignments.Split('\n');
                    List<string> newSingleAssignments = new List<string>();
                    foreach (string sa in singleAssigments) {
                      if (sa.Contains("Execute")) {
                        if (sa.EndsWith(","))
                          newSingleAssignments.Add(sa.Substring(0, sa.Length - 1));
                        else
                          newSingleAssignments.Add(sa);
                      }
                      else {
                        string[] assignments = Regex.Split(sa, @",(?=(?:[^()]|\((?<o>)|\)(?<-o>))*$)");   // Some lines are multipe assigmnents; split at the commas outside parentheses
                        foreach (string a in assignments){
                          newSingleAssignments.Add(a);
                        }
                      }
                    }
                    // Stays null for transitions that have no assignment label.
                    expAssignments = new List<Expression>();



                    foreach (string a in newSingleAssignments) {
                      CheckSyntax(a);
                      if (Lists.edgeOrNodeExpression != null) {
                        expAssignments.Add(Lists.edgeOrNodeExpression);
                        // An Execute call also keeps its unparsed source text in executeArg.
                        if (Lists.edgeOrNodeExpression.Type == ExpressionType.FunctionCall && ((FunctionCall)Lists.edgeOrNodeExpression).FunctionName.Equals("Execute")) {
                          ((FunctionCall)Lists.edgeOrNodeExpression).executeArg = a;
                        }
                      }
                    }
                  }
                  break;
              }

            // Endpoints are looked up in nodeMap while the loop is still running, so a transition
            // that comes before one of its locations in the XML throws KeyNotFoundException. Index
            // is the edge's position in Edges.
            t.Edges.Add(new Edge(nodeMap[subNode["source"].Attributes["ref"].InnerText], nodeMap[subNode["target"].Attributes["ref"].InnerText], expAssignments, expGuard, Assignments, Guard, Sync, Nails, t.Edges.Count, randomTime, edgeRelevance));
            break;
          default:
            t.ParseLog += "    " + subNode.Name + " << skipping >>" + Environment.NewLine;
            break;
        }
      }

      t.Name = node["name"].InnerText;
      t.Declaration = node["declaration"] != null ? node["declaration"].InnerText : string.Empty;
      t.Parameter = node["parameter"] != null ? node["parameter"].InnerText : string.Empty;

      // The init element is required, and its ref must name a location of this template.
      t.InitialNode = nodeMap[node["init"].Attributes["ref"].InnerText];
      t.ActiveNode = t.InitialNode;

      // OutEdges are filled only here, after all edges exist, so each node lists its edges in the
      // same order as Edges.
      for (int i = 0; i < t.Edges.Count; i++)
        t.Edges[i].Source.OutEdges.Add(t.Edges[i]);

      return t;
    }

    private void ParseSystemFromXML(string fileName)
    {
      XmlDocument doc = new XmlDocument();
      // With no resolver, Load does not fetch external DTDs or entities that the file refers to.
      doc.XmlResolver = null;
      doc.Load(fileName);

      // Only the first "nta" element is read; with none, the indexer returns null and the next
      // access throws.
      XmlNodeList allTemplates = doc.GetElementsByTagName("nta");
      XmlNodeList mainNodes = allTemplates[0].ChildNodes;
      foreach (XmlNode node in mainNodes)
      {
        switch (node.Name)
        {
          case "declaration":
            this.Declaration = node.InnerText;
            break;
          case "system":
            this.Script = node.InnerText;
            break;
          case "template":
            this.Templates.Add(LoadTemplate(node));
            break;
        }
      }
    }

    /// <summary>
    /// "REL=12;" gives 12. Without the trailing semicolon there is no match and the result is 0,
    /// and only the first marker counts.
    /// </summary>
    private int ParseRelevance(string comments) {
      Regex relRegex = new Regex(@"REL=\d+;");
      Regex numRegex = new Regex(@"\d+");
      Match relMatch = relRegex.Match(comments);

      if (relMatch.Success) {
        return int.Parse(numRegex.Match(relMatch.Value).Value);
      }
      else
        return 0;
    }

    /// <summary>
    /// Parses the text with the ANTLR lexer and parser and walks the tree with the listener. If the
    /// walk built no object but left a tree, the expression is built from that tree. The result is
    /// stored in the static field, not returned, so each call overwrites the previous result.
    /// </summary>
    public static void CheckSyntax(string input)
    {
      Antlr4.Runtime.AntlrInputStream stream = new Antlr4.Runtime.AntlrInputStream(input);
      uppaal_CLexer lexer = new uppaal_CLexer(stream);
      Antlr4.Runtime.CommonTokenStream tokenstream = new Antlr4.Runtime.CommonTokenStream(lexer);
      uppaal_CParser parser = new uppaal_CParser(tokenstream);
      Antlr4.Runtime.Tree.IParseTree tree = parser.root();
      Uppaal_CListener listener = new Uppaal_CListener();
      listener.objTree = new ObjectTree();
      Antlr4.Runtime.Tree.ParseTreeWalker.Default.Walk(listener, tree);
      if (listener.objTree.obj == null && listener.tree != null)
        listener.AddExpressionToObject(listener.BuildExpressionFromTree(listener.tree));

      Lists.edgeOrNodeExpression = (Expression)listener.objTree.obj;
    }
  }

  /// <summary>
  /// One entry of a Trace; the fields are set directly, as the class has no constructor or logic.
  /// </summary>
  [Serializable]
  public class TraceLine
  {
    public double Time;
    public int TemplateInstance;
    public int EdgeTaken;
    public int SyncTemplateInstance;
    public int SyncEdgeTaken;
    public string[] VariableDump;
    public string EventString;
  }

  [Serializable]
  public class Trace
  {
    public List<TraceLine> TraceLines;
  }
}
