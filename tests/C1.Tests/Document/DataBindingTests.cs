/*
 * Each test builds a TelviLor document from render objects whose texts hold bracketed expressions,
 * binds some of them to a list, a BindingSource, a DataTable or an ODBC query, calls Generate, and
 * compares the flattened text from Output. Output walks each generated page's fragment tree depth
 * first and collects the text of every text fragment, then appends the warnings prefixed "W:", all
 * joined by "|". NewDocument makes script errors surface as warnings, so they show up in that
 * string. OdbcTableP rebuilds a small table and OdbcDocument wires a data source, data set and
 * bound area to it; both need a reachable ODBC server. Other tests check table copies, cell
 * styles, scripting languages, save and load, and XML preparation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using C1.FenleVel;
using C1.FenleVel.DataBinding;
using C1.FenleVel.Scripting;
using Xunit;

namespace C1.Tests
{
    // Data binding and scripting of the document engine: objects bound to a source repeat per
    // record, text expressions are compiled by the scripting engine (Roslyn on Mono).
    public class DataBindingTests
    {
        /// <summary>
        /// Record the list-based tests bind to; expressions read its properties by name, as
        /// Fields!Name.Value, Fields!Cat.Value and Fields!Qty.Value.
        /// </summary>
        public class Item
        {
            public string Name { get; set; }
            public string Cat { get; set; }
            public int Qty { get; set; }
        }

        /// <summary>
        /// Returns a new list each call in the unsorted order b, a, c, which the expected strings
        /// rely on; categories x, y, x make two groups, with x holding b and c (Qty 2 + 3).
        /// </summary>
        private static List<Item> Items()
        {
            return new List<Item>
            {
                new Item { Name = "b", Cat = "x", Qty = 2 },
                new Item { Name = "a", Cat = "y", Qty = 1 },
                new Item { Name = "c", Cat = "x", Qty = 3 },
            };
        }

        /// <summary>
        /// Turns on warnings for script errors, so a failing expression appears in Output as a "W:"
        /// entry.
        /// </summary>
        private static TelviLor NewDocument()
        {
            var doc = new TelviLor();
            doc.AddWarningsWhenErrorInScript = true;
            return doc;
        }

        // The texts of the generated pages, then the warnings.
        internal static string Output(TelviLor doc)
        {
            var list = new List<string>();
            // Pages are visited in order, so texts from several pages are simply concatenated.
            foreach (C1Page p in doc.Pages)
                Collect(p.Fragments, list);
            // Warnings come after all page texts, which lets a test look for them by the "|W:"
            // prefix.
            foreach (Warning w in doc.Warnings)
                list.Add("W:" + w.Description);
            return string.Join("|", list);
        }

        private static void Collect(RenderFragmentCollection fragments, List<string> list)
        {
            foreach (RenderFragment f in fragments)
            {
                // Only text fragments contribute text; areas and tables add nothing themselves,
                // but their children are still visited below.
                var t = f as RenderTextFragmentBase;
                if (t != null)
                    using (var c1Text = t.BuildC1Text(false))
                        list.Add(c1Text.Text);
                if (f.HasChildren)
                    Collect(f.Children, list);
            }
        }

        [Fact]
        public void AreaBoundToListRepeatsPerSortedRecordWithDocumentSum()
        {
            var doc = NewDocument();
            var area = new RenderArea();
            area.DataBinding.DataSource = Items();
            // Sorting by name turns the source order b, a, c into a, b, c.
            area.DataBinding.Sorting.Expressions.Add("Fields!Name.Value");
            area.Children.Add(new RenderText("[Fields!Name.Value]=[Fields!Qty.Value]"));
            doc.Body.Children.Add(area);
            // A Document-running sum over the area's binding adds every Qty: 2 + 1 + 3 = 6, and
            // the total text is placed after the area in the body.
            doc.DataSchema.Aggregates.Add(new Aggregate("Total", "Fields!Qty.Value", area.DataBinding, RunningEnum.Document, AggregateFuncEnum.Sum));
            doc.Body.Children.Add(new RenderText("Total [Aggregates!Total.Value]"));
            doc.Generate();
            Assert.Equal("a=1|b=2|c=3|Total 6", Output(doc));
        }

        [Fact]
        public void GroupsOfABindingSourceHaveTheirOwnGroupAggregates()
        {
            var doc = NewDocument();
            // Group and detail share one BindingSource; the expected output shows the detail
            // listing only the records of the current group.
            var bs = new System.Windows.Forms.BindingSource();
            bs.DataSource = Items();
            var group = new RenderArea();
            group.DataBinding.DataSource = bs;
            group.DataBinding.Grouping.Expressions.Add("Fields!Cat.Value");
            group.DataBinding.Sorting.Expressions.Add("Fields!Cat.Value");
            group.Children.Add(new RenderText("G:[Fields!Cat.Value]"));
            var detail = new RenderArea();
            detail.DataBinding.DataSource = bs;
            detail.Children.Add(new RenderText("[Fields!Name.Value]"));
            group.Children.Add(detail);
            // Group-running aggregates restart per group: x gives Sum 2 + 3 = 5 and Count 2, y
            // gives Sum 1 and Count 1.
            doc.DataSchema.Aggregates.Add(new Aggregate("Sum", "Fields!Qty.Value", group.DataBinding, RunningEnum.Group, AggregateFuncEnum.Sum));
            doc.DataSchema.Aggregates.Add(new Aggregate("Count", "Fields!Qty.Value", group.DataBinding, RunningEnum.Group, AggregateFuncEnum.Count));
            // The average runs over the whole document, (2 + 1 + 3) / 3 = 2, so both groups print
            // A:2.
            doc.DataSchema.Aggregates.Add(new Aggregate("Avg", "Fields!Qty.Value", group.DataBinding, RunningEnum.Document, AggregateFuncEnum.Average));
            group.Children.Add(new RenderText("S:[Aggregates!Sum.Value] N:[Aggregates!Count.Value] A:[Aggregates!Avg.Value]"));
            doc.Body.Children.Add(group);
            doc.Generate();
            // equal sort keys come out last-read first (the sorted insert places a tie before)
            Assert.Equal("G:x|c|b|S:5 N:2 A:2|G:y|a|S:1 N:1 A:2", Output(doc));
        }

        [Fact]
        public void FirstAndLastOfATextFieldKeepTheText()
        {
            var doc = NewDocument();
            var group = new RenderArea();
            group.DataBinding.DataSource = Items();
            group.DataBinding.Grouping.Expressions.Add("Fields!Cat.Value");
            group.DataBinding.Sorting.Expressions.Add("Fields!Cat.Value");
            // With ties read last first, group x yields c then b, so First is c and Last is b;
            // group y has only a, giving a-a.
            group.Children.Add(new RenderText("[First(\"Fields!Name.Value\")]-[Last(\"Fields!Name.Value\")]"));
            doc.Body.Children.Add(group);
            doc.Generate();
            Assert.Equal("c-b|a-a", Output(doc));
        }

        [Fact]
        public void TableRowsBoundToDataTableAreFiltered()
        {
            // Table filled from Items in its order b, a, c, with Name and Qty only.
            var dt = new DataTable();
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Qty", typeof(int));
            foreach (var i in Items())
                dt.Rows.Add(i.Name, i.Qty);
            var doc = NewDocument();
            var table = new RenderTable();
            table.Cells[0, 0].Text = "[Fields!Name.Value]";
            table.Cells[0, 1].Text = "[Fields!Qty.Value]";
            // Binding this row group makes its row repeat once per record that passes the filter.
            var rows = table.RowGroups[0, 1];
            rows.DataBinding.DataSource = dt;
            // Keeps b (2) and c (3) and drops a (1); with no sorting the order stays b, c, and
            // each row yields two cell texts.
            rows.DataBinding.Filters.Add("Fields!Qty.Value > 1");
            doc.Body.Children.Add(table);
            doc.Generate();
            Assert.Equal("b|2|c|3", Output(doc));
        }

        [Fact]
        public void EachUserCellGroupOfABoundRowRepeatsPerRecord()
        {
            var doc = NewDocument();
            var table = new RenderTable();
            table.Cells[0, 0].Text = "[Fields!Name.Value]";
            table.Cells[0, 1].Text = "[Fields!Qty.Value]";
            // One user cell group per cell of the bound row; after generation each of the 3
            // records gets its own pair, 3 × 2 = 6.
            table.UserCellGroups.Add(new UserCellGroup(new System.Drawing.Point(0, 0)));
            table.UserCellGroups.Add(new UserCellGroup(new System.Drawing.Point(1, 0)));
            table.RowGroups[0, 1].DataBinding.DataSource = Items();
            doc.Body.Children.Add(table);
            doc.Generate();
            // The checks run on the generated copy of the table, not on the table that was set up.
            var groups = ((RenderTable)table.Copies[0]).UserCellGroups;
            Assert.Equal(6, groups.Count);
            for (int row = 0; row < 3; row++)
                for (int col = 0; col < 2; col++)
                    Assert.Single(groups.FindGroupsAtPos(row, col));
        }

        // a cell with an expression in its cell style only: each copy gets the value of its record
        [Fact]
        public void CellStyleExpressionOfABoundCellIsResolvedPerRecord()
        {
            var doc = NewDocument();
            var table = new RenderTable();
            table.Cells[0, 0].Text = "[Fields!Name.Value]";
            // Evaluated per record in source order: b (2) gives Red, a (1) Blue, c (3) Red.
            table.Cells[0, 0].CellStyle.BackColorExpr = "IIf(Fields!Qty.Value > 1, \"Red\", \"Blue\")";
            table.RowGroups[0, 1].DataBinding.DataSource = Items();
            doc.Body.Children.Add(table);
            doc.Generate();
            var cells = ((RenderTable)table.Copies[0]).Cells;
            Assert.Equal("Red|Blue|Red", string.Join("|", cells[0, 0].CellStyle.BackColor.Name, cells[1, 0].CellStyle.BackColor.Name, cells[2, 0].CellStyle.BackColor.Name));
        }

        // The ODBC tests run against the PostgreSQL server that .ci/run starts (unixODBC and its
        // PostgreSQL driver); C1_TEST_ODBC may point them at another ODBC data source. Makes the
        // table "P" (a 1, b 2, c 3) and returns the connect string.
        internal static string OdbcTableP()
        {
            // The environment variable replaces the default connect string when it is set.
            string connect = Environment.GetEnvironmentVariable("C1_TEST_ODBC")
                ?? "Driver={PostgreSQL Unicode};Server=localhost;Port=5432;Database=c1test;Uid=c1test;Pwd=c1test;";
            using (var c = new OdbcConnection(connect))
            {
                c.Open();
                var cmd = c.CreateCommand();
                // Dropping and recreating the table keeps reruns repeatable; quoting keeps the
                // names "P", "Name" and "Qty" in their case, since PostgreSQL folds unquoted names
                // to lower case.
                cmd.CommandText = "drop table if exists \"P\"; create table \"P\"(\"Name\" text, \"Qty\" int); insert into \"P\" values('a',1), ('b',2), ('c',3);";
                cmd.ExecuteNonQuery();
            }
            return connect;
        }

        // An area bound to an ODBC query with one parameter: the document and its data set.
        internal static TelviLor OdbcDocument(string connect, string query, int parameter, out C1.FenleVel.DataBinding.DataSet ds)
        {
            var doc = NewDocument();
            // The source and the data set are registered in the schema before the area is bound to
            // the data set.
            var source = new DataSource(DataProviderEnum.ODBC, connect);
            doc.DataSchema.DataSources.Add(source);
            ds = new C1.FenleVel.DataBinding.DataSet(source, query);
            // The single parameter fills the one positional ? marker in the query text.
            ds.Query.Parameters.Add(new QueryParameter("qty", parameter));
            doc.DataSchema.DataSets.Add(ds);
            var area = new RenderArea();
            area.DataBinding.DataSource = ds;
            area.Children.Add(new RenderText("[Fields!Name.Value]"));
            doc.Body.Children.Add(area);
            return doc;
        }

        // the parameter is passed, and the query runs again when the data binding is refreshed
        // (a changed command text is read)
        [Fact]
        public void OdbcQueryPassesItsParameterAndRunsAgainOnRefreshDataBinding()
        {
            C1.FenleVel.DataBinding.DataSet ds;
            // The parameter 1 with Qty > ? selects b and c.
            var doc = OdbcDocument(OdbcTableP(), "select \"Name\", \"Qty\" from \"P\" where \"Qty\" > ?", 1, out ds);
            doc.Generate();
            Assert.Equal("b|c", Output(doc));
            // The changed text with the same parameter 1 and Qty <= ? selects only a, which shows
            // the refresh ran the query again.
            ds.Query.CommandText = "select \"Name\" from \"P\" where \"Qty\" <= ?";
            doc.Generate(RefreshModeEnum.RefreshDataBinding);
            Assert.Equal("a", Output(doc));
        }

        // a query takes a timeout of 0 or more, and calls a stored function with its parameter
        [Fact]
        public void OdbcQueryTakesATimeoutAndCallsAStoredFunction()
        {
            string connect = OdbcTableP();
            using (var c = new OdbcConnection(connect))
            {
                c.Open();
                var cmd = c.CreateCommand();
                // Create or replace keeps reruns repeatable; the function returns the names with
                // Qty >= q, sorted.
                cmd.CommandText = "create or replace function \"PFrom\"(q int) returns table(\"Name\" text) language sql as 'select \"Name\" from \"P\" where \"Qty\" >= q order by \"Name\"'";
                cmd.ExecuteNonQuery();
            }
            C1.FenleVel.DataBinding.DataSet ds;
            // Uses the ODBC call escape syntax with one positional parameter, here 2.
            var doc = OdbcDocument(connect, "{call \"PFrom\"(?)}", 2, out ds);
            // A negative timeout is rejected with ArgumentException, while 30 is accepted.
            Assert.Throws<ArgumentException>(() => ds.Query.Timeout = -5);
            ds.Query.Timeout = 30;
            // Marked as a stored procedure, the call with 2 returns b and c.
            ds.Query.CommandType = CommandTypeEnum.StoredProcedure;
            doc.Generate();
            Assert.Equal("b|c", Output(doc));
        }

        /// <summary>
        /// The same two expressions in VB and C# syntax: 1 + 2 gives 3, and on the first and only
        /// page PageNo is 1, giving "one".
        /// </summary>
        [Theory]
        [InlineData(ScriptLanguageEnum.VB, "[1 + 2] [IIf(PageNo = 1, \"one\", \"other\")]")]
        [InlineData(ScriptLanguageEnum.CSharp, "[1 + 2] [PageNo == 1 ? \"one\" : \"other\"]")]
        public void TextExpressionsAreCompiledInTheDocumentLanguage(ScriptLanguageEnum language, string text)
        {
            var doc = NewDocument();
            doc.ScriptingOptions.Language = language;
            doc.Body.Children.Add(new RenderText(text));
            doc.Generate();
            Assert.Equal("3 one", Output(doc));
        }

        [Fact]
        public void ScriptErrorBecomesAWarningNotAnException()
        {
            var doc = NewDocument();
            // NoSuchName is undefined, so the expression fails; the leading "|" lets a warning
            // match even when it is the first entry.
            doc.Body.Children.Add(new RenderText("[NoSuchName + 1]"));
            doc.Generate();
            Assert.Contains("|W:", "|" + Output(doc));
        }

        [Fact]
        public void DocumentErrorScriptRunsWhenAScriptFails()
        {
            var doc = NewDocument();
            // The tag starts empty and the error script appends "e" with VB &=; since the starting
            // script cannot parse, ending with exactly "e" shows the error script ran once.
            doc.Tags.Add(new Tag("Errors", ""));
            doc.ErrorScript = "Document.Tags(\"Errors\").Value &= \"e\"";
            doc.DocumentStartingScript = "not a statement (";
            doc.Generate();
            Assert.Equal("e", doc.Tags["Errors"].Value);
        }

        [Theory]
        [InlineData(C1DocumentFormatEnum.C1d)]
        [InlineData(C1DocumentFormatEnum.C1dx)]
        [InlineData(C1DocumentFormatEnum.C1db)]
        public void BoundDocumentLoadsWithItsCopiesAndTheirTexts(C1DocumentFormatEnum format)
        {
            var doc = NewDocument();
            var area = new RenderArea();
            area.DataBinding.DataSource = Items();
            area.Children.Add(new RenderText("[Fields!Name.Value]"));
            doc.Body.Children.Add(area);
            doc.Generate();
            // The generated document is saved to memory, rewound and loaded into a new document
            // that is never generated.
            var ms = new MemoryStream();
            doc.Save(ms, format);
            ms.Position = 0;
            var loaded = new TelviLor();
            loaded.Load(ms, format);
            // The loaded pages hold the unsorted copies b, a, c, so they come from the stream.
            Assert.Equal("b|a|c", Output(loaded));
        }

        [Fact]
        public void PreparedXmlDropsAnXhtmlElementAndKeepsWhatFollowsIt()
        {
            // The temp file is deleted in the finally block even when an assertion fails.
            string file = Path.GetTempFileName();
            try
            {
                // The element a in the XHTML namespace, together with its child b, should be
                // removed, while its sibling c stays.
                File.WriteAllText(file, "<r><a xmlns=\"http://www.w3.org/1999/xhtml\"><b>x</b></a><c>1</c></r>");
                // The returned stream is disposed by the using block before the file is deleted.
                using (Stream s = DatabindingUtils.PrepareXml(file))
                {
                    Assert.NotNull(s);
                    var xml = new System.Xml.XmlDocument();
                    xml.Load(s);
                    Assert.Equal("<r><c>1</c></r>", xml.DocumentElement.OuterXml);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
