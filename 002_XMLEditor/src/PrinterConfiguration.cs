/*
 * Reads an encrypted printer configuration file into a PrinterInfo object and merges two such
 * objects. Reading runs through one forward-only XmlTextReader over a decrypted copy of the file.
 * Each reader method takes the attributes of the element it sits on, then reads nodes until that
 * element's own end tag, handing known child elements to further readers. Those readers write into
 * the shared Printer field, and every one returns false if the document ends before its end tag.
 * MergePrinterConfig changes the Base object in place with texts and a few related values from
 * Dest, matching entries by name or by list position.
 */
namespace XML_Editor
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml;

	/// <summary>
	/// While reading, the current result is held in the Printer field rather than passed along, so
	/// two reads on the same instance must not run at the same time. The merge methods work only on
	/// the objects passed to them and never use Printer.
	/// </summary>
	public class PrinterConfiguration
	{
		/// <summary>
		/// Tells the shared column readers which list a parsed Column element belongs to.
		/// ReadColumnElement switches on it once the Column end tag is reached. UNKNOWN matches no
		/// case there, so a column read with that type is parsed and then dropped.
		/// </summary>
		private enum COLUMN_TYPE
		{
			UNKNOWN,
			INTERFACE_COLUMN,
			FIRMWARE_COLUMN,
			HTMLROM_COLUMN,
			BONDINGLIST_COLUMN,
			BASICFILELIST_COLUMN,
			ZMODEFONTLIST_COLUMN
		}

		/// <summary>
		/// Target of every Read method below. XmlReadPrinterInfo replaces it with a new PrinterInfo
		/// at the start of each read, so an object already returned is not changed by a later read.
		/// </summary>
		private PrinterInfo Printer;

		/// <summary>
		/// Public entry for reading. It returns the parsed configuration, or null when the
		/// decrypted file holds no element or when decrypting or parsing throws.
		/// </summary>
		public PrinterInfo ReadPrinterCustomConfiguration(string FileName)
		{
			return XmlReadPrinterInfo(FileName);
		}

		/// <summary>
		/// Decrypts the file to a separate plain-text file, parses only its first element, and
		/// deletes the plain-text file again on every return path. Any exception from
		/// decrypting or parsing, such as a non-numeric DefID or Width, makes the whole read return
		/// null instead of a partial object.
		/// </summary>
		private PrinterInfo XmlReadPrinterInfo(string PrinterFileName)
		{
			// Both locals start as null so the catch block can tell how far the try got. If
			// DecryptFile throws, both are still null and nothing is closed or deleted.
			string PrinterXMLFile = null;
			XmlTextReader Reader = null;
			try
			{
				PrinterXMLFile = Utility.DecryptFile(PrinterFileName);
				// The reader opens the decrypted plain-text path that DecryptFile returned, not
				// the encrypted file name the caller passed.
				Reader = new XmlTextReader(PrinterXMLFile);
				// With no resolver, DTDs and external entities that the file refers to are not
				// fetched while parsing.
				Reader.XmlResolver = null;

				// A new object for each read; every reader below fills this object through the
				// field.
				Printer = new PrinterInfo();
				// Skips the declaration, comments and whitespace until the first element node,
				// which is taken as the root. Anything after the root's end tag is never read.
				while (Reader.Read())
				{
					if (Reader.NodeType == XmlNodeType.Element)
					{
						// The root element's name is stored as it is, so any root name is
						// accepted.
						Printer.Root = Reader.Name;
						// The boolean result is not used. Whatever was filled in before
						// ReadPrinterAllElement returned, whether it returned true or false, is
						// what the caller receives.
						ReadPrinterAllElement(Reader, Reader.Name);
						// Closing first releases the reader's file handle before the plain-text
						// copy is deleted.
						Reader.Close();
						Utility.DeleteDecryptFile(PrinterXMLFile);
						return Printer;
					}
				}
				// Reached when Read runs out without producing any element node. The plain-text
				// copy is still removed and null is returned.
				Reader.Close();
				Utility.DeleteDecryptFile(PrinterXMLFile);
				return null;
			}
			catch (Exception)
			{
				// Reader is null if DecryptFile or the XmlTextReader constructor threw.
				// PrinterXMLFile is null only if DecryptFile threw. These checks keep the cleanup
				// from touching objects that were never created.
				if (Reader != null)
				{
					Reader.Close();
				}
				if (PrinterXMLFile != null)
				{
					Utility.DeleteDecryptFile(PrinterXMLFile);
				}
				// Callers get the same null for every failure, with nothing to say which element
				// or attribute caused it.
				return null;
			}

		}

		/// <summary>
		/// Reads the root element: first its Help and DefID attributes, then each known section
		/// child, until the end tag named sElement. Each section reader consumes nodes through its
		/// child's own end tag, so this loop resumes on the node after that child. Children with
		/// unknown names are passed over, but their descendants then reach this same loop, so a
		/// nested element that carries a section name is read as a section. Returns false as soon
		/// as any section reader returns false, or if the document ends first.
		/// </summary>
		private bool ReadPrinterAllElement(XmlTextReader Reader, string sElement)
		{
			// MoveToNextAttribute walks the root's attributes in document order, and names not
			// listed below are ignored. It leaves the reader on the last attribute, and the
			// following Read moves on to the root's first child node.
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "Help":
						Printer.HelpFileName = Reader.Value;
						break;
					case "DefID":
						// Convert.ToInt32 throws for text such as "12a" and for values outside the
						// Int32 range. The exception reaches XmlReadPrinterInfo, which then
						// returns null for the whole file.
						Printer.DefineID = Convert.ToInt32(Reader.Value);
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (Reader.Name)
						{
							case "Command":
								if (false == ReadCommandElement(Reader))
								{
									return false;
								}
								break;
							case "Menu":
								if (false == ReadPrinterMenuElement(Reader))
								{
									return false;
								}
								break;
							case "HeaderView":
								if (false == ReadPrinterHeaderViewElement(Reader))
								{
									return false;
								}
								break;
							case "OutLookBar":
								if (false == ReadPrinterOutLookBarElement(Reader))
								{
									return false;
								}
								break;
							case "Option":
								if (false == ReadOptionElement(Reader))
								{
									return false;
								}
								break;
							case "ViewData":
								if (false == ReadViewDataElement(Reader))
								{
									return false;
								}
								break;
							case "Interface":
								if (false == ReadInterfaceElement(Reader))
								{
									return false;
								}
								break;
							case "Maintenance":
								if (false == ReadMaintenanceElement(Reader))
								{
									return false;
								}
								break;
							case "Download":
								if (false == ReadDownloadElement(Reader))
								{
									return false;
								}
								break;
							case "HTMLROM":
								if (false == ReadHtmlRomElement(Reader))
								{
									return false;
								}
								break;
							case "TestPrint":
								if (false == ReadTestPrintElement(Reader))
								{
									return false;
								}
								break;
							// BondingList and BasicList share one reader. The column type passed
							// here decides which ListElement receives the attributes and the
							// columns.
							case "BondingList":
								if (false == ReadDataGridListElement(Reader, COLUMN_TYPE.BONDINGLIST_COLUMN))
								{
									return false;
								}
								break;
							case "BasicList":
								if (false == ReadDataGridListElement(Reader, COLUMN_TYPE.BASICFILELIST_COLUMN))
								{
									return false;
								}
								break;
							case "Gaiji":
								if (false == ReadGaijiElement(Reader))
								{
									return false;
								}
								break;
							case "FileFilter":
								if (false == ReadFileFilterElement(Reader))
								{
									return false;
								}
								break;
							case "StringList":
								if (false == ReadStringListElement(Reader))
								{
									return false;
								}
								break;
							case "WLAN":
								if (false == ReadWLANElement(Reader))
								{
									return false;
								}
								break;
							case "DataLogging":
								if (false == ReadDataLoggingElement(Reader))
								{
									return false;
								}
								break;
							case "ZMode":
								if (false == ReadZModeElement(Reader))
								{
									return false;
								}
								break;
							case "DMode":
								if (false == ReadDModeElement(Reader))
								{
									return false;
								}
								break;
							case "EMode":
								if (false == ReadEModeElement(Reader))
								{
									return false;
								}
								break;
							case "IMode":
								if (false == ReadIModeElement(Reader))
								{
									return false;
								}
								break;
							case "SMode":
								if (false == ReadSModeElement(Reader))
								{
									return false;
								}
								break;
						}
						break;
					// Only the end tag carrying the root's name stops this loop; end tags of
					// unknown children pass through.
					case XmlNodeType.EndElement:
						if (Reader.Name == sElement)
						{
							return true;
						}
						break;
				}
			}
			// The document ended before the root's end tag was found.
			return false;
		}

		/// <summary>
		/// Stores GaijiWidth and LabelGap as raw strings, along with the element's text. The loop
		/// returns on the first end tag named Gaiji.
		/// </summary>
		private bool ReadGaijiElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "GaijiWidth")
				{
					Printer.Gaiji.GaijiWidth = Reader.Value;
				}
				if (Reader.Name == "LabelGap")
				{
					Printer.Gaiji.LabelGap = Reader.Value;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						// If a comment or child element splits the content into several text
						// nodes, the last one wins. Whitespace between tags arrives as Whitespace
						// nodes, so indentation does not overwrite the value. Content in a CDATA
						// section arrives as a CDATA node, which none of these readers handles.
						Printer.Gaiji.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Gaiji")
						{
							return true;
						}
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// Fills Printer.BasicList for BASICFILELIST_COLUMN and Printer.BondingList for any other
		/// type. Columns are read with the same type, so ReadColumnElement adds them to the Column
		/// list of the ListElement chosen here. The loop returns on an end tag named BondingList or
		/// one named BasicList, whichever comes first.
		/// </summary>
		private bool ReadDataGridListElement(XmlTextReader Reader, COLUMN_TYPE ColumnType)
		{
			ListElement View;

			if (ColumnType == COLUMN_TYPE.BASICFILELIST_COLUMN)
			{
				View = Printer.BasicList;
			}
			else
			{
				View = Printer.BondingList;
			}

			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "FontName":
						View.FontName = Reader.Value;
						break;
					case "FontSize":
						View.FontSize = Reader.Value;
						break;
					case "FontStyle":
						View.FontStyle = Reader.Value;
						break;
					case "ColumnHeight":
						View.ColumnHeight = Reader.Value;
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						// The && short-circuits, so ReadColumnListElement runs only for a
						// ColumnList child. Other children are passed over by this loop.
						if ((Reader.Name == "ColumnList") &&
							 (false == ReadColumnListElement(Reader, ColumnType)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if ((Reader.Name == "BondingList") || (Reader.Name == "BasicList"))
						{
							return true;
						}
						break;
				}
			}
			return false;

		}

		/// <summary>
		/// Collects every Filter child into Printer.Filter in document order. Filters that share a
		/// Name are kept as separate entries.
		/// </summary>
		private bool ReadFileFilterElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "Filter") &&
							 (false == ReadFilterElemelt(Reader)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "FileFilter")
						{
							return true;
						}
						break;
				}
			}
			return false;

		}

		/// <summary>
		/// Builds one FilterElement from its Name attribute and text. It is added only when the
		/// Filter end tag is reached, so a filter cut off by the end of the document is not added.
		/// </summary>
		private bool ReadFilterElemelt(XmlTextReader Reader)
		{
			FilterElement FileFilter = new FilterElement();

			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "Name") FileFilter.Name = Reader.Value;
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						FileFilter.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Filter")
						{
							Printer.Filter.Add(FileFilter);
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Treats every direct child, whatever its name, as a group and appends its String entries
		/// to the one flat Printer.StringList; the group names are not kept. Example: a group A
		/// holding a String with text x, followed by a group B holding a String with text y, yields
		/// the list x, y. The order therefore matters to MergeStringListElement, which pairs
		/// entries by position.
		/// </summary>
		private bool ReadStringListElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if (false == ReadStringListSubElement(Reader, Reader.Name))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "StringList")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Each GetCommand child becomes one entry in Printer.DataLogging, in document order; other
		/// children are passed over.
		/// </summary>
		private bool ReadDataLoggingElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "GetCommand") &&
							 (false == ReadGetCommandElemelt(Reader)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "DataLogging")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Ends on the end tag that carries the group's own name. Children other than String are
		/// passed over, and text lying directly in the group is not collected.
		/// </summary>
		private bool ReadStringListSubElement(XmlTextReader Reader, string ElementName)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "String") &&
							 (false == ReadStringElemelt(Reader)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == ElementName)
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Appends each text node found inside a String element and returns on the first end tag of
		/// any name, so a String element is expected to hold plain text only. An empty String
		/// element adds nothing, which shifts every later entry down by one position.
		/// </summary>
		private bool ReadStringElemelt(XmlTextReader Reader)
		{

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.StringList.Add(Reader.Value);
						break;
					case XmlNodeType.EndElement:
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// CommandName, LengthOffset and Length stay strings here. As with the String reader, the
		/// entry is added on the first end tag of any name.
		/// </summary>
		private bool ReadGetCommandElemelt(XmlTextReader Reader)
		{
			GetCommandElement GetData = new GetCommandElement();


			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "CommandName") GetData.CommandName = Reader.Value;
				if (Reader.Name == "LengthOffset") GetData.LengthOffset = Reader.Value;
				if (Reader.Name == "Length") GetData.Length = Reader.Value;
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						GetData.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						Printer.DataLogging.Add(GetData);
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Each child of TestPrint is one block, and its element name is stored as DPI_Name.
		/// MergeTestPrintElement later pairs blocks across configurations by that name.
		/// </summary>
		private bool ReadTestPrintElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if (false == ReadTestPrintAllElement(Reader, Reader.Name))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "TestPrint")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds one TestPrintElement and adds it to Printer.TestPrint only once the end tag named
		/// Name is read. Children with unknown names are passed over, but their descendants still
		/// reach this loop, so a nested SPEEDLIST or Pattern is read as part of this block.
		/// </summary>
		private bool ReadTestPrintAllElement(XmlTextReader Reader, string Name)
		{
			TestPrintElement PrintData = new TestPrintElement();

			PrintData.DPI_Name = Name;
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (Reader.Name)
						{
							case "SPEEDLIST":
								if (false == ReadSpeedListElement(Reader, PrintData))
								{
									return false;
								}
								break;
							case "Pattern":
								if (false == ReadPatternElement(Reader, PrintData))
								{
									return false;
								}
								break;
							case "XSCommandParam":
								if (false == ReadXSCommandParamElement(Reader, PrintData))
								{
									return false;
								}
								break;
							case "LabelLength":
							case "LabelWidth":
								// Reader.Name is evaluated when the call is made, while the reader
								// still sits on the child's start tag, so the helper learns
								// whether it is filling LabelLength or LabelWidth.
								if (false == ReadLabelLengthAndWidthElement(Reader, PrintData, Reader.Name))
								{
									return false;
								}
								break;
							default:
								break;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == Name)
						{
							Printer.TestPrint.Add(PrintData);
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// A block may hold several Pattern elements. Each one becomes its own entry, appended to
		/// PrintData.Pattern when its end tag is reached.
		/// </summary>
		private bool ReadPatternElement(XmlTextReader Reader, TestPrintElement PrintData)
		{
			PrintPatternElement Pattern = new PrintPatternElement();

			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "type":
						Pattern.type = Reader.Value;
						break;
					case "DotPattern":
						Pattern.DotPattern = Reader.Value;
						break;
					case "SourceFile":
						Pattern.SourceFile = Reader.Value;
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Pattern.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Pattern")
						{
							PrintData.Pattern.Add(Pattern);
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Stores every recognised attribute as text on the block's single XSCmd object. A second
		/// XSCommandParam in the same block overwrites only the fields it names and leaves the rest
		/// in place.
		/// </summary>
		private bool ReadXSCommandParamElement(XmlTextReader Reader, TestPrintElement TestPrint)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "IssueCnt":
						TestPrint.XSCmd.IssueCnt = Reader.Value;
						break;
					case "CutInterval":
						TestPrint.XSCmd.CutInterval = Reader.Value;
						break;
					case "Sensor":
						TestPrint.XSCmd.Sensor = Reader.Value;
						break;
					case "IssueMode":
						TestPrint.XSCmd.IssueMode = Reader.Value;
						break;
					case "Speed":
						TestPrint.XSCmd.Speed = Reader.Value;
						break;
					case "IssueType":
						TestPrint.XSCmd.IssueType = Reader.Value;
						break;
					case "Rotation":
						TestPrint.XSCmd.Rotation = Reader.Value;
						break;
					case "SubSensor":
						TestPrint.XSCmd.SubSensor = Reader.Value;
						break;
					case "ResStatus":
						TestPrint.XSCmd.ResStatus = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						TestPrint.XSCmd.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "XSCommandParam")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}
		/// <summary>
		/// Handles both LabelLength and LabelWidth. ElementName picks the target for the DataFormat
		/// attribute and the text, and it is also the end tag that stops the loop. Any name other
		/// than LabelLength goes to LabelWidth.
		/// </summary>
		private bool ReadLabelLengthAndWidthElement(XmlTextReader Reader, TestPrintElement PrintData, string ElementName)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "DataFormat")
				{
					if (ElementName == "LabelLength")
					{
						PrintData.LabelLength.DataFormat = Reader.Value;
					}
					else
					{
						PrintData.LabelWidth.DataFormat = Reader.Value;
					}
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						if (ElementName == "LabelLength")
						{
							PrintData.LabelLength.Text = Reader.Value;
						}
						else
						{
							PrintData.LabelWidth.Text = Reader.Value;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == ElementName)
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// The Default attribute is kept as raw text in SpeedDefault. MergeTestPrintElement later
		/// compares it with the List texts so the default follows the choice when labels change.
		/// Text lying directly in SPEEDLIST, outside any List, goes to SpeedText.
		/// </summary>
		private bool ReadSpeedListElement(XmlTextReader Reader, TestPrintElement PrintData)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "Default")
				{
					PrintData.SpeedDefault = Reader.Value;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if (Reader.Name == "List")
						{
							// A new SelectListElement for each List child. It is appended to
							// PrintData.Select only if ReadItemListElement reaches the List end
							// tag.
							SelectListElement Speed = new SelectListElement();
							if (!ReadItemListElement(Reader, Speed))
							{
								return false;
							}
							PrintData.Select.Add(Speed);
						}
						break;
					case XmlNodeType.Text:
						PrintData.SpeedText = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "SPEEDLIST")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads Option's attributes as strings, then its children. USB entries build up in a list;
		/// LAN, Serial, CommunicationProcedure and EmulationAuto each fill a single object; File
		/// and Bluetooth are flags set just by the element being there. The child readers' results
		/// are not checked, but a child that runs to the end of the document also ends this loop,
		/// which then returns false.
		/// </summary>
		private bool ReadOptionElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "Multi":
						Printer.Option.Multi = Reader.Value;
						break;
					case "MaxComm":
						Printer.Option.MaxComm = Reader.Value;
						break;
					case "SettingMode":
						Printer.Option.SettingMode = Reader.Value;
						break;
					case "IdolCheck":
						Printer.Option.IdolCheck = Reader.Value;
						break;
					case "WLANAuthType":
						Printer.Option.WLANAuthType = Reader.Value;
						break;
					case "ModeCheck":
						Printer.Option.ModeCheck = Reader.Value;
						break;
					case "CheckESCPOSStatus":
						Printer.Option.CheckESCPOSStatus = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (Reader.Name)
						{
							case "USB":
								ReadOptionUSBElement(Reader);
								break;
							case "LAN":
								ReadOptionLANElement(Reader);
								break;
							case "File":
								// File and Bluetooth read nothing further, so they may be written
								// empty or self-closing. Their attributes and content are ignored.
								Printer.Option.File = true;
								break;
							case "Bluetooth":
								Printer.Option.Bluetooth = true;
								break;
							case "Serial":
								ReadOptionComElement(Reader);
								break;
							case "CommunicationProcedure":
								ReadOptionCommProcElement(Reader);
								break;
							case "EmulationAuto":
								ReadOptionEmulationAutoElement(Reader);
								break;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Option")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Serial settings stay as text. All Serial elements write the same Printer.Option.Serial
		/// object, so for each attribute the last Serial element that sets it wins.
		/// </summary>
		private bool ReadOptionComElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "Default":
						Printer.Option.Serial.Default = Reader.Value;
						break;
					case "BaudRate":
						Printer.Option.Serial.BaudRate = Reader.Value;
						break;
					case "DataLength":
						Printer.Option.Serial.DataLength = Reader.Value;
						break;
					case "Parity":
						Printer.Option.Serial.Parity = Reader.Value;
						break;
					case "StopBit":
						Printer.Option.Serial.StopBit = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.Option.Serial.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Serial")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}


		/// <summary>
		/// Unlike LAN and Serial, each USB element adds a separate entry, so several USB devices
		/// can be listed.
		/// </summary>
		private bool ReadOptionUSBElement(XmlTextReader Reader)
		{
			USBElement USB = new USBElement();

			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "Multi":
						USB.Multi = Reader.Value;
						break;
					case "Vender":
						USB.Vender = Reader.Value;
						break;
					case "Product":
						USB.Product = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						USB.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "USB")
						{
							Printer.Option.USB.Add(USB);
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Port is the only numeric LAN attribute. A value that is not an integer throws, and the
		/// whole read then returns null.
		/// </summary>
		private bool ReadOptionLANElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "Multi") Printer.Option.LAN.Multi = Reader.Value;
				if (Reader.Name == "Port") Printer.Option.LAN.Port = Convert.ToInt32(Reader.Value);
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.Option.LAN.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "LAN")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Stores DownloadProc and the element's text on Printer.Option.Communication; repeated
		/// elements overwrite each other.
		/// </summary>
		private bool ReadOptionCommProcElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "DownloadProc") Printer.Option.Communication.DownloadProc = Reader.Value;
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.Option.Communication.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "CommunicationProcedure")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Each mode attribute becomes true only for the exact lowercase text "true"; "True", "1"
		/// or "yes" all give false. The element's text sets Auto by the same rule. A mode attribute
		/// that is absent leaves that flag as it was.
		/// </summary>
		private bool ReadOptionEmulationAutoElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{

				if (Reader.Name == "ZMode") Printer.Option.Emulation.ZMode = (Reader.Value == "true") ? true : false;
				if (Reader.Name == "SMode") Printer.Option.Emulation.SMode = (Reader.Value == "true") ? true : false;
				if (Reader.Name == "DMode") Printer.Option.Emulation.DMode = (Reader.Value == "true") ? true : false;
				if (Reader.Name == "EMode") Printer.Option.Emulation.EMode = (Reader.Value == "true") ? true : false;
				if (Reader.Name == "IMode") Printer.Option.Emulation.IMode = (Reader.Value == "true") ? true : false;
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.Option.Emulation.Auto = (Reader.Value == "true") ? true : false;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "EmulationAuto")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies the Command attributes and text into the single Printer.Command object; a
		/// repeated Command element overwrites the fields it sets.
		/// </summary>
		private bool ReadCommandElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "TPCLCommand":
						Printer.Command.TpclCommand = Reader.Value;
						break;
					case "Group":
						Printer.Command.Group = Reader.Value;
						break;
					case "GetCommand":
						Printer.Command.GetCommand = Reader.Value;
						break;
					case "SetCommand":
						Printer.Command.SetCommand = Reader.Value;
						break;
					case "Message":
						Printer.Command.Message = Reader.Value;
						break;
					case "Footer":
						Printer.Command.Footer = Reader.Value;
						break;
					case "CommandVersion":
						Printer.Command.CommandVersion = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.Command.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Command")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the top-level Menu element; each caption attribute is stored as it is in
		/// Printer.Menu. MergeMenuElement later carries these same fields over from another
		/// configuration. The two-argument overload below handles menus inside OutLookBar instead.
		/// </summary>
		private bool ReadPrinterMenuElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "FileTop":
						Printer.Menu.FileTop = Reader.Value;
						break;
					case "FileImport":
						Printer.Menu.FileImport = Reader.Value;
						break;
					case "FileExport":
						Printer.Menu.FileExport = Reader.Value;
						break;
					case "FileExit":
						Printer.Menu.FileExit = Reader.Value;
						break;
					case "EditTop":
						Printer.Menu.EditTop = Reader.Value;
						break;
					case "EditAllSelect":
						Printer.Menu.EditAllSelect = Reader.Value;
						break;
					case "EditAllCancel":
						Printer.Menu.EditAllCancel = Reader.Value;
						break;
					case "EditTabSelect":
						Printer.Menu.EditTabSelect = Reader.Value;
						break;
					case "EditTabCancel":
						Printer.Menu.EditTabCancel = Reader.Value;
						break;
					case "ViewTop":
						Printer.Menu.ViewTop = Reader.Value;
						break;
					case "ViewAllClear":
						Printer.Menu.ViewAllClear = Reader.Value;
						break;
					case "ViewTabClear":
						Printer.Menu.ViewTabClear = Reader.Value;
						break;
					case "CustomTop":
						Printer.Menu.CustomTop = Reader.Value;
						break;
					case "CustomImport":
						Printer.Menu.CustomImport = Reader.Value;
						break;
					case "CustomExport":
						Printer.Menu.CustomExport = Reader.Value;
						break;
					case "CustomInitialize":
						Printer.Menu.CustomInitialize = Reader.Value;
						break;
					case "HelpTop":
						Printer.Menu.HelpTop = Reader.Value;
						break;
					case "HelpContents":
						Printer.Menu.HelpContents = Reader.Value;
						break;
					case "HelpAbout":
						Printer.Menu.HelpAbout = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.Menu.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Menu")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// OptionButtonFontSize and OptionButtonWidth go through int.Parse, so an empty or
		/// non-integer value throws and the read returns null. The other attributes stay as text.
		/// </summary>
		private bool ReadPrinterHeaderViewElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "PrinterName":
						Printer.Header.PrinterName = Reader.Value;
						break;
					case "Interface":
						Printer.Header.Interface = Reader.Value;
						break;
					case "OptionButtonTitle":
						Printer.Header.OptionButtonTitle = Reader.Value;
						break;
					case "OptionButtonFont":
						Printer.Header.OptionButtonFont = Reader.Value;
						break;
					case "OptionButtonFontSize":
						Printer.Header.OptionButtonFontSize = int.Parse(Reader.Value);
						break;
					case "OptionButtonWidth":
						Printer.Header.OptionButtonWidth = int.Parse(Reader.Value);
						break;
					case "BackColor":
						Printer.Header.BackColor = Reader.Value;
						break;
					case "Font":
						Printer.Header.Font = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.Header.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "HeaderView")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// TopOffset, Interval, TextOffset, Size, PanelWidth and TabFontSize are parsed as
		/// integers, and a bad value in any of them makes the whole read return null. Font names,
		/// TabImage, FrameColor and Title stay as text.
		/// </summary>
		private bool ReadPrinterOutLookBarElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "Title":
						Printer.OutLookBar.Title = Reader.Value;
						break;
					case "TopOffset":
						Printer.OutLookBar.TopOffset = int.Parse(Reader.Value);
						break;
					case "Interval":
						Printer.OutLookBar.Interval = int.Parse(Reader.Value);
						break;
					case "TextOffset":
						Printer.OutLookBar.TextOffset = int.Parse(Reader.Value);
						break;
					case "Font":
						Printer.OutLookBar.Font = Reader.Value;
						break;
					case "Size":
						Printer.OutLookBar.Size = int.Parse(Reader.Value);
						break;
					case "PanelWidth":
						Printer.OutLookBar.PanelWidth = int.Parse(Reader.Value);
						break;
					case "TabFontName":
						Printer.OutLookBar.TabFontName = Reader.Value;
						break;
					case "TabFontSize":
						Printer.OutLookBar.TabFontSize = int.Parse(Reader.Value);
						break;
					case "TabImage":
						Printer.OutLookBar.TabImage = Reader.Value;
						break;
					case "FrameColor":
						Printer.OutLookBar.FrameColor = Reader.Value;
						break;
					default:
						break;
				}
			}

			// Each Menu child becomes a new OutLookMenu appended to OutLockMenu. A ContextMenu
			// child replaces OutLockContext, so the last ContextMenu wins.
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if (Reader.Name == "Menu")
						{
							OutLookMenu OutlookInfo = new OutLookMenu();
							if (false == ReadPrinterMenuElement(Reader, OutlookInfo))
							{
								return false;
							}
							Printer.OutLookBar.OutLockMenu.Add(OutlookInfo);
						}
						// After a Menu is read, the reader sits on that menu's end tag, whose name
						// is Menu, so this second test does not fire for the same node.
						if (Reader.Name == "ContextMenu")
						{
							OutLookMenu OutlookInfo = new OutLookMenu();
							if (false == ReadPrinterContextMenuElement(Reader, OutlookInfo))
							{
								return false;
							}
							Printer.OutLookBar.OutLockContext = OutlookInfo;
						}
						break;
					case XmlNodeType.Text:
						Printer.OutLookBar.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "OutLookBar")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads one OutLookBar menu and, by recursion, its nested Menu children into SubMenu, to
		/// any depth. Each nested call consumes nodes through its own Menu end tag, so the first
		/// Menu end tag this loop sees is its own. Example: menu A holding menu B with text x, then
		/// text y, gives A a SubMenu of B, with B's Text x and A's Text y.
		/// </summary>
		private bool ReadPrinterMenuElement(XmlTextReader Reader, OutLookMenu OutlookInfo)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "ViewName":
						OutlookInfo.ViewName = Reader.Value;
						break;
					case "ICON":
						OutlookInfo.ICON = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if (Reader.Name == "Menu")
						{
							OutLookMenu OutlookMenu = new OutLookMenu();
							if (false == ReadPrinterMenuElement(Reader, OutlookMenu))
							{
								return false;
							}
							OutlookInfo.SubMenu.Add(OutlookMenu);
						}
						break;
					case XmlNodeType.Text:
						OutlookInfo.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Menu")
						{
							return true;
						}
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// Same shape as a menu, but it ends on the ContextMenu end tag. Its Menu children go
		/// through the recursive menu reader, so they may nest further.
		/// </summary>
		private bool ReadPrinterContextMenuElement(XmlTextReader Reader, OutLookMenu OutlookInfo)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "ViewName":
						OutlookInfo.ViewName = Reader.Value;
						break;
					case "ICON":
						OutlookInfo.ICON = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if (Reader.Name == "Menu")
						{
							OutLookMenu OutlookMenu = new OutLookMenu();
							if (false == ReadPrinterMenuElement(Reader, OutlookMenu))
							{
								return false;
							}
							OutlookInfo.SubMenu.Add(OutlookMenu);
						}
						break;
					case XmlNodeType.Text:
						OutlookInfo.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "ContextMenu")
						{
							return true;
						}
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// Creates one ViewData per element and adds it to Printer.View only when its end tag is
		/// read. Its Item children are appended in document order and are looked up later by Title
		/// during merging.
		/// </summary>
		private bool ReadViewDataElement(XmlTextReader Reader)
		{
			ViewData ViewData = new ViewData();

			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "Name") ViewData.Name = Reader.Value;
				if (Reader.Name == "Title") ViewData.Title = Reader.Value;
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "Item") &&
							 (false == ReadViewItemElement(Reader, ViewData)))
						{
							return false;
						}
						break;
					case XmlNodeType.Text:
						ViewData.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "ViewData")
						{
							Printer.View.Add(ViewData);
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Every recognised attribute is kept as text, including numeric-looking ones such as
		/// Offset, Size and Length, so no parse error can arise here. The item is added to viewData
		/// only on its end tag.
		/// </summary>
		private bool ReadViewItemElement(XmlTextReader Reader, ViewData viewData)
		{
			ItemData Item = new ItemData();

			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "Title":
						Item.Title = Reader.Value;
						break;
					case "type":
						Item.type = Reader.Value;
						break;
					case "Location":
						Item.Location = Reader.Value;
						break;
					case "Offset":
						Item.Offset = Reader.Value;
						break;
					case "Size":
						Item.Size = Reader.Value;
						break;
					case "DataType":
						Item.DataType = Reader.Value;
						break;
					case "DataFormat":
						Item.DataFormat = Reader.Value;
						break;
					case "ParamType":
						Item.ParamType = Reader.Value;
						break;
					case "Event":
						Item.Event = Reader.Value;
						break;
					case "EventProcess":
						Item.EventProcess = Reader.Value;
						break;
					case "Default":
						Item.Default = Reader.Value;
						break;
					case "ExtendDefault":
						Item.ExtendDefault = Reader.Value;
						break;
					case "Unit":
						Item.Unit = Reader.Value;
						break;
					case "Length":
						Item.Length = Reader.Value;
						break;
					case "Flag":
						Item.Flag = Reader.Value;
						break;
					case "CharacterCasing":
						Item.CharacterCasing = Reader.Value;
						break;
					case "Encrypt":
						Item.Encrypt = Reader.Value;
						break;
					case "TextAlignment":
						Item.TextAlignment = Reader.Value;
						break;
					case "Communicate":
						Item.Communicate = Reader.Value;
						break;
					case "NotEditableList":
						Item.NotEditableList = Reader.Value;
						break;
					case "NotEditableItem":
						Item.NotEditableItem = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					// List children become the item's choices, in order. Merging later copies
					// their texts by position, so the order must agree between configurations.
					case XmlNodeType.Element:
						if (Reader.Name == "List")
						{
							SelectListElement selectItem = new SelectListElement();
							if (!ReadItemListElement(Reader, selectItem))
							{
								return false;
							}
							Item.Select.Add(selectItem);
						}

						// The list overload of ReadColumnListElement adds the columns straight to
						// this item's Column list rather than to one of Printer's lists.
						if ((Reader.Name == "ColumnList") &&
							 (false == ReadColumnListElement(Reader, Item.Column)))
						{
							return false;
						}
						break;
					case XmlNodeType.Text:
						Item.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Item")
						{
							viewData.Item.Add(Item);
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the Code attribute and the text of one List entry. It serves both SPEEDLIST
		/// choices and Item choices, and it stops at the List end tag.
		/// </summary>
		private bool ReadItemListElement(XmlTextReader Reader, SelectListElement selectItem)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "Code") selectItem.Code = Reader.Value;
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						selectItem.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "List")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}


		/// <summary>
		/// Dispatches Firmware, BASIC and OpenTypeFont children; any other child is passed over.
		/// </summary>
		private bool ReadDownloadElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						{
							switch (Reader.Name)
							{
								case "Firmware":
									if (false == ReadFirmwareElement(Reader))
									{
										return false;
									}
									break;
								case "BASIC":
									if (false == ReadBASICElement(Reader))
									{
										return false;
									}
									break;
								case "OpenTypeFont":
									if (false == ReadOpenTypeFontElement(Reader))
									{
										return false;
									}
									break;
							}
							break;
						}
					case XmlNodeType.EndElement:
						if (Reader.Name == "Download")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// A ColumnList child supplies the table columns. Every other child, whatever its name, is
		/// read as one ROM entry that ends at the end tag of the same name.
		/// </summary>
		private bool ReadHtmlRomElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						{
							if (Reader.Name == "ColumnList")
							{
								if (false == ReadColumnListElement(Reader, COLUMN_TYPE.HTMLROM_COLUMN))
								{
									return false;
								}

							}
							else
							{
								if (false == ReadSubFolderElement(Reader, Reader.Name))
								{
									return false;
								}
							}

							break;
						}
					case XmlNodeType.EndElement:
						if (Reader.Name == "HTMLROM")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// sType is the child's own element name and serves only as the end tag to wait for; the
		/// name is not stored. Each SearchFolder child adds folder strings, and the entry reaches
		/// Printer.HTMLRom only on the closing tag.
		/// </summary>
		private bool ReadSubFolderElement(XmlTextReader Reader, string sType)
		{
			HtmlRomElement HtmlData = new HtmlRomElement();

			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "ROMType":
						HtmlData.ROMType = Reader.Value;
						break;
					case "Section":
						HtmlData.Section = Reader.Value;
						break;
					case "Address":
						HtmlData.Address = Reader.Value;
						break;
					case "Size":
						HtmlData.Size = Reader.Value;
						break;
					case "PCInfo":
						HtmlData.PCInfo = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "SearchFolder") &&
							 (false == ReadFolderNameElement(Reader, HtmlData)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == sType)
						{
							Printer.HTMLRom.Add(HtmlData);
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Adds one entry for each text node inside SearchFolder, so a name split by a comment
		/// would become two entries.
		/// </summary>
		private bool ReadFolderNameElement(XmlTextReader Reader, HtmlRomElement Html)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Html.SearchFolder.Add(Reader.Value);
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "SearchFolder")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Sends each Column child to the Printer list that Type selects. With the default UNKNOWN,
		/// nothing is stored.
		/// </summary>
		private bool ReadColumnListElement(XmlTextReader Reader, COLUMN_TYPE Type = COLUMN_TYPE.UNKNOWN)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "Column") &&
							 (false == ReadColumnElement(Reader, Type)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "ColumnList")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Same walk as the COLUMN_TYPE overload, but each Column goes into the caller's list;
		/// ViewData items use it for their own columns.
		/// </summary>
		private bool ReadColumnListElement(XmlTextReader Reader, List<ColumnElement> columnList)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "Column") &&
							 (false == ReadColumnElement(Reader, columnList)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "ColumnList")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Firmware attributes stay as text, including sizes such as DivideSize. Children add
		/// columns, Section entries go to Firmware.Section, and FreeSection wraps further Section
		/// entries that go to Firmware.FreeSection.
		/// </summary>
		private bool ReadFirmwareElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "EXT":
						Printer.Download.Firmware.EXT = Reader.Value;
						break;
					case "DownloadMode":
						Printer.Download.Firmware.DownloadMode = Reader.Value;
						break;
					case "DownloadModeVisible":
						Printer.Download.Firmware.DownloadModeVisible = Reader.Value;
						break;
					case "DownloadProc":
						Printer.Download.Firmware.DownloadProc = Reader.Value;
						break;
					case "CheckFooter":
						Printer.Download.Firmware.CheckFooter = Reader.Value;
						break;
					case "MulutiDL":
						Printer.Download.Firmware.MulutiDL = Reader.Value;
						break;
					case "DivideSize":
						Printer.Download.Firmware.DivideSize = Reader.Value;
						break;
					case "DivideSend":
						Printer.Download.Firmware.DivideSend = Reader.Value;
						break;
					case "SerialDivideSize":
						Printer.Download.Firmware.SerialDivideSize = Reader.Value;
						break;
					case "SerialDivideSend":
						Printer.Download.Firmware.SerialDivideSend = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "ColumnList") &&
							 (false == ReadColumnListElement(Reader, COLUMN_TYPE.FIRMWARE_COLUMN)))
						{
							return false;
						}

						// These are independent tests. When one reader returns, the reader sits on
						// that child's end tag, whose name matches none of the later tests, so at
						// most one test fires for each node.
						if ((Reader.Name == "Section") &&
							 (false == ReadSectionElement(Reader, Printer.Download.Firmware.Section)))
						{
							return false;
						}

						if ((Reader.Name == "FreeSection") &&
							 (false == ReadFreeSectionElement(Reader)))
						{
							return false;
						}

						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Firmware")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Stores EncodeType and the text of BASIC on Printer.Download.Basic; a later BASIC element
		/// overwrites both.
		/// </summary>
		private bool ReadBASICElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "EncodeType") Printer.Download.Basic.EncodeType = Reader.Value;
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.Download.Basic.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "BASIC")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Text lying directly in OpenTypeFont and the text of the PreInstalledFont child go to
		/// separate fields. A second PreInstalledFont replaces the first.
		/// </summary>
		private bool ReadOpenTypeFontElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "PreInstalledFont") &&
							 (false == ReadPreInstalledFontElement(Reader)))
						{
							return false;
						}
						break;
					case XmlNodeType.Text:
						Printer.Download.OpenTypeFont.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "OpenTypeFont")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		private bool ReadPreInstalledFontElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.Download.OpenTypeFont.PreInstalledFont = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "PreInstalledFont")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Width must parse as an integer; a bad value throws and the whole read fails. A missing
		/// Width or Position leaves whatever ColumnElement starts with. The column is stored only
		/// when its end tag is reached.
		/// </summary>
		private bool ReadColumnElement(XmlTextReader Reader, COLUMN_TYPE Type)
		{
			ColumnElement Column = new ColumnElement();

			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "Width")
				{
					Column.Width = Int32.Parse(Reader.Value);
				}
				else if (Reader.Name == "Position")
				{
					Column.Position = Reader.Value;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Column.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Column")
						{
							// UNKNOWN reaches no case, yet true is still returned, so the caller
							// carries on as normal.
							switch (Type)
							{
								case COLUMN_TYPE.INTERFACE_COLUMN:
									Printer.Interface.Add(Column);
									break;
								case COLUMN_TYPE.FIRMWARE_COLUMN:
									Printer.Download.Firmware.Column.Add(Column);
									break;
								case COLUMN_TYPE.HTMLROM_COLUMN:
									Printer.HtmlColumn.Add(Column);
									break;
								case COLUMN_TYPE.BONDINGLIST_COLUMN:
									Printer.BondingList.Column.Add(Column);
									break;
								case COLUMN_TYPE.BASICFILELIST_COLUMN:
									Printer.BasicList.Column.Add(Column);
									break;
								case COLUMN_TYPE.ZMODEFONTLIST_COLUMN:
									Printer.ZMode.FontList.Column.Add(Column);
									break;
							}
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Unlike the COLUMN_TYPE overload, this one does not read Position, so item columns keep
		/// the value ColumnElement starts with.
		/// </summary>
		private bool ReadColumnElement(XmlTextReader Reader, List<ColumnElement> ColumuDataList)
		{
			ColumnElement Column = new ColumnElement();

			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "Width")
				{
					Column.Width = Int32.Parse(Reader.Value);
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Column.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Column")
						{
							ColumuDataList.Add(Column);
							return true;
						}
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// The caller passes the target list, which lets this one method fill both Firmware.Section
		/// and Firmware.FreeSection.
		/// </summary>
		private bool ReadSectionElement(XmlTextReader Reader, List<FirmSectionElement> list)
		{
			FirmSectionElement Section = new FirmSectionElement();

			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "Name":
						Section.Name = Reader.Value;
						break;
					case "Model":
						Section.Model = Reader.Value;
						break;
					case "PCBoard":
						Section.PCBoard = Reader.Value;
						break;
					case "FixedData":
						Section.FixedData = Reader.Value;
						break;
					case "Board":
						Section.Board = Reader.Value;
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Section.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Section")
						{
							list.Add(Section);
							return true;
						}
						break;
				}
			}

			return false;
		}

		private bool ReadFreeSectionElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "Section") &&
							 (false == ReadSectionElement(Reader, Printer.Download.Firmware.FreeSection)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "FreeSection")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// BlockSize and NumBlock must be integers within the Int32 range; a bad value throws and
		/// the whole read returns null.
		/// </summary>
		private bool ReadMaintenanceElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				if (Reader.Name == "BlockSize")
				{
					Printer.Maintenance.BlockSize = Int32.Parse(Reader.Value);
				}
				else if (Reader.Name == "NumBlock")
				{
					Printer.Maintenance.NumBlock = Int32.Parse(Reader.Value);
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.Maintenance.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Maintenance")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Only ColumnList children are read. Their columns go to Printer.Interface, which
		/// MergeInterfaceElement later updates by position.
		/// </summary>
		private bool ReadInterfaceElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						{
							if ((Reader.Name == "ColumnList") &&
								 (false == ReadColumnListElement(Reader, COLUMN_TYPE.INTERFACE_COLUMN)))
							{
								return false;
							}
							break;
						}
					case XmlNodeType.EndElement:
						if (Reader.Name == "Interface")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// WLAN holds AuthTable blocks, and each block holds Authentication entries. Every entry,
		/// from whichever table, is appended to the one flat Printer.WLANAuthetication list.
		/// </summary>
		private bool ReadWLANElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "AuthTable") &&
							 (false == ReadAuthTableElement(Reader)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "WLAN")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		private bool ReadAuthTableElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "Authentication") &&
							 (false == ReadAuthenticationElement(Reader)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "AuthTable")
						{
							return true;
						}
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// Auth1 to Auth4 stay as text. The entry is added when the Authentication end tag is
		/// reached.
		/// </summary>
		private bool ReadAuthenticationElement(XmlTextReader Reader)
		{
			AuthenticationElement Auth = new AuthenticationElement();

			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "Auth1":
						Auth.Auth1 = Reader.Value;
						break;
					case "Auth2":
						Auth.Auth2 = Reader.Value;
						break;
					case "Auth3":
						Auth.Auth3 = Reader.Value;
						break;
					case "Auth4":
						Auth.Auth4 = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Auth.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Authentication")
						{
							Printer.WLANAuthetication.Add(Auth);
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Seven kinds of child are recognised by independent tests. Each reader leaves the reader
		/// on its child's end tag, so at most one test fires for each node. The four TPCL font
		/// lists share ReadFontElement, which uses the element name both to pick the target list
		/// and to detect the end.
		/// </summary>
		private bool ReadZModeElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "ZModeFontList") &&
							 (false == ReadZModeFontListElement(Reader)))
						{
							return false;
						}

						if ((Reader.Name == "FontConvertTable") &&
							 (false == ReadFontConvertTableElement(Reader)))
						{
							return false;
						}

						if ((Reader.Name == "FontChangeTable") &&
							 (false == ReadFontChangeTableElement(Reader)))
						{
							return false;
						}

						if ((Reader.Name == "TPCLBitmapFontList") &&
							 (false == ReadFontElement(Reader, Reader.Name)))
						{
							return false;
						}

						if ((Reader.Name == "TPCLGaijiFontList") &&
							 (false == ReadFontElement(Reader, Reader.Name)))
						{
							return false;
						}

						if ((Reader.Name == "TPCLOutlineFontList") &&
							  (false == ReadFontElement(Reader, Reader.Name)))
						{
							return false;
						}

						if ((Reader.Name == "TPCLTrueTypeFontList") &&
							(false == ReadFontElement(Reader, Reader.Name)))
						{
							return false;
						}

						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "ZMode")
						{
							return true;
						}
						break;
				}
			}

			return false;
		}

		/// <summary>
		/// Each text node inside the element becomes one font entry. Example: a TPCLBitmapFontList
		/// holding two child elements with texts A and B appends A and then B. The inner end tags
		/// do not stop the loop; only the end tag named Element does.
		/// </summary>
		private bool ReadFontElement(XmlTextReader Reader, string Element)
		{
			List<string> FontList = new List<string>();

			switch (Element)
			{
				case "TPCLBitmapFontList":
					FontList = Printer.ZMode.ZModeBitmapFontList;
					break;
				case "TPCLGaijiFontList":
					FontList = Printer.ZMode.ZModeGaijiList;
					break;
				case "TPCLOutlineFontList":
					FontList = Printer.ZMode.ZModeOutlineFontList;
					break;
				case "TPCLTrueTypeFontList":
					FontList = Printer.ZMode.ZModeTrueTypeFontList;
					break;
				default:
					break;
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						FontList.Add(Reader.Value);
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == Element)
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Fills Printer.ZMode.FontList from the same four attributes the bonding and basic lists
		/// use. Its columns go to ZMode.FontList.Column.
		/// </summary>
		private bool ReadZModeFontListElement(XmlTextReader Reader)
		{
			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "FontName":
						Printer.ZMode.FontList.FontName = Reader.Value;
						break;
					case "FontSize":
						Printer.ZMode.FontList.FontSize = Reader.Value;
						break;
					case "FontStyle":
						Printer.ZMode.FontList.FontStyle = Reader.Value;
						break;
					case "ColumnHeight":
						Printer.ZMode.FontList.ColumnHeight = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "ColumnList") &&
							 (false == ReadColumnListElement(Reader, COLUMN_TYPE.ZMODEFONTLIST_COLUMN)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "ZModeFontList")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Public, unlike most readers, but it still writes into Printer.ZMode through the line
		/// reader. It must therefore be called while Printer holds the object being read.
		/// </summary>
		public bool ReadFontConvertTableElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "line") &&
							 (false == ReadFontConvertTableLineElement(Reader)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "FontConvertTable")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Each text node in FontChangeTable overwrites the one before, leaving only the last in
		/// FontChange.Text. Like the method above, it depends on Printer being set.
		/// </summary>
		public bool ReadFontChangeTableElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.ZMode.FontChange.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "FontChangeTable")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Every conversion attribute is stored as text. The names must match these case-sensitive
		/// strings exactly, such as MinimunWidth and MinimumHeight; names that do not match are
		/// ignored without error. The line is added on its end tag.
		/// </summary>
		private bool ReadFontConvertTableLineElement(XmlTextReader Reader)
		{
			ZModeFontConvertElement ZModeFontConvert = new ZModeFontConvertElement();

			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "ZPLFontCode":
						ZModeFontConvert.ZPLFontCode = Reader.Value;
						break;
					case "ZPLFontName":
						ZModeFontConvert.ZPLFontName = Reader.Value;
						break;
					case "ZPLFontType":
						ZModeFontConvert.ZPLFontType = Reader.Value;
						break;
					case "MinimunWidth":
						ZModeFontConvert.MinimunWidth = Reader.Value;
						break;
					case "MinimumHeight":
						ZModeFontConvert.MinimumHeight = Reader.Value;
						break;
					case "TPCLFontCode":
						ZModeFontConvert.TPCLFontCode = Reader.Value;
						break;
					case "TPCLFontType":
						ZModeFontConvert.TPCLFontType = Reader.Value;
						break;
					case "BMPAdjustWidth":
						ZModeFontConvert.BMPAdjustWidth = Reader.Value;
						break;
					case "BMPCAPHeight":
						ZModeFontConvert.BMPCAPHeight = Reader.Value;
						break;
					case "TrueTypeCAPHeight":
						ZModeFontConvert.TrueTypeCAPHeight = Reader.Value;
						break;
					case "TrueTypeDescender":
						ZModeFontConvert.TrueTypeDescender = Reader.Value;
						break;
					case "TrueTypeAdjustWidth":
						ZModeFontConvert.TrueTypeAdjustWidth = Reader.Value;
						break;
					case "TrueTypeAdjustHeight":
						ZModeFontConvert.TrueTypeAdjustHeight = Reader.Value;
						break;
					case "CharSpace":
						ZModeFontConvert.CharSpace = Reader.Value;
						break;
					case "TrueTypeCaraSpace":
						ZModeFontConvert.TrueTypeCaraSpace = Reader.Value;
						break;
					case "Drive":
						ZModeFontConvert.Drive = Reader.Value;
						break;
					case "BMPDescender":
						ZModeFontConvert.BMPDescender = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						ZModeFontConvert.Text = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "line")
						{
							Printer.ZMode.FontConvert.Add(ZModeFontConvert);
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Only FormatFile children are read; their text becomes Printer.DModeFormatFile, and a
		/// later FormatFile replaces an earlier one.
		/// </summary>
		private bool ReadDModeElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "FormatFile") &&
							 (false == ReadDModeFormatFile(Reader)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "DMode")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		private bool ReadDModeFormatFile(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.DModeFormatFile = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "FormatFile")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Same shape as the DMode reader, filling Printer.EModeFormatFile.
		/// </summary>
		private bool ReadEModeElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "FormatFile") &&
							 (false == ReadEModeFormatFile(Reader)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "EMode")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		private bool ReadEModeFormatFile(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.EModeFormatFile = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "FormatFile")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// Same shape as the DMode reader, filling Printer.IModeFormatFile.
		/// </summary>
		private bool ReadIModeElement(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "FormatFile") &&
							 (false == ReadIModeFormatFile(Reader)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "IMode")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		private bool ReadIModeFormatFile(XmlTextReader Reader)
		{
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						Printer.IModeFormatFile = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "FormatFile")
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		private bool ReadSModeElement(XmlTextReader Reader)
		{
			// SMode is assigned only after its end tag, so an SMode section cut short leaves
			// Printer.SMode unchanged.
			SModeElement SMode = new SModeElement();
			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Element:
						if ((Reader.Name == "Parameter") &&
							 (false == ReadSModeParameter(Reader, SMode)))
						{
							return false;
						}
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "SMode")
						{
							Printer.SMode = SMode;
							return true;
						}
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// The Command, type and Section attributes, together with the text stored as Title, make
		/// one parameter. Parameters keep document order in sMode.SModeParam.
		/// </summary>
		private bool ReadSModeParameter(XmlTextReader Reader, SModeElement sMode)
		{
			SModeParamElement SModeParam = new SModeParamElement();

			while (Reader.MoveToNextAttribute())
			{
				switch (Reader.Name)
				{
					case "Command":
						SModeParam.Command = Reader.Value;
						break;
					case "type":
						SModeParam.Type = Reader.Value;
						break;
					case "Section":
						SModeParam.Section = Reader.Value;
						break;
					default:
						break;
				}
			}

			while (Reader.Read())
			{
				switch (Reader.NodeType)
				{
					case XmlNodeType.Text:
						SModeParam.Title = Reader.Value;
						break;
					case XmlNodeType.EndElement:
						if (Reader.Name == "Parameter")
						{
							sMode.SModeParam.Add(SModeParam);
							return true;
						}
						break;
				}
			}
			return false;
		}

		public PrinterInfo MergePrinterConfig(PrinterInfo Base, PrinterInfo Dest)
		{
			Base = MergeMenuElement(Base, Dest);
			Base = MergeOutlookBarElement(Base, Dest);
			Base = MergeHeaderViewElement(Base, Dest);
			Base = MergeViewDataElement(Base, Dest);
			Base = MergeInterfaceElement(Base, Dest);
			Base = MergeDownloadElement(Base, Dest);
			Base = MergeHTMLROMElement(Base, Dest);             // HTMLROM
			Base = MergeTestPrintElement(Base, Dest);
			Base = MergeBondingElement(Base, Dest);
			Base = MergeBasicListElement(Base, Dest);
			Base = MergeFileFilterElement(Base, Dest);
			Base = MergeStringListElement(Base, Dest);
			Base = MegreDataLoggingElement(Base, Dest);
			Base = MergeZModeElement(Base, Dest);
			return Base;
		}

		/// <summary>
		/// Each Menu caption is recomputed by Utility.SetExistenceData, with Dest's value passed
		/// first and Base's second. Menu.Text is not included.
		/// </summary>
		private PrinterInfo MergeMenuElement(PrinterInfo Base, PrinterInfo Dest)
		{
			Base.Menu.FileTop = Utility.SetExistenceData(Dest.Menu.FileTop, Base.Menu.FileTop);
			Base.Menu.FileImport = Utility.SetExistenceData(Dest.Menu.FileImport, Base.Menu.FileImport);
			Base.Menu.FileExport = Utility.SetExistenceData(Dest.Menu.FileExport, Base.Menu.FileExport);
			Base.Menu.FileExit = Utility.SetExistenceData(Dest.Menu.FileExit, Base.Menu.FileExit);
			Base.Menu.EditTop = Utility.SetExistenceData(Dest.Menu.EditTop, Base.Menu.EditTop);
			Base.Menu.EditAllSelect = Utility.SetExistenceData(Dest.Menu.EditAllSelect, Base.Menu.EditAllSelect);
			Base.Menu.EditAllCancel = Utility.SetExistenceData(Dest.Menu.EditAllCancel, Base.Menu.EditAllCancel);
			Base.Menu.EditTabSelect = Utility.SetExistenceData(Dest.Menu.EditTabSelect, Base.Menu.EditTabSelect);
			Base.Menu.EditTabCancel = Utility.SetExistenceData(Dest.Menu.EditTabCancel, Base.Menu.EditTabCancel);
			Base.Menu.ViewTop = Utility.SetExistenceData(Dest.Menu.ViewTop, Base.Menu.ViewTop);
			Base.Menu.ViewAllClear = Utility.SetExistenceData(Dest.Menu.ViewAllClear, Base.Menu.ViewAllClear);
			Base.Menu.ViewTabClear = Utility.SetExistenceData(Dest.Menu.ViewTabClear, Base.Menu.ViewTabClear);
			Base.Menu.CustomTop = Utility.SetExistenceData(Dest.Menu.CustomTop, Base.Menu.CustomTop);
			Base.Menu.CustomImport = Utility.SetExistenceData(Dest.Menu.CustomImport, Base.Menu.CustomImport);
			Base.Menu.CustomExport = Utility.SetExistenceData(Dest.Menu.CustomExport, Base.Menu.CustomExport);
			Base.Menu.CustomInitialize = Utility.SetExistenceData(Dest.Menu.CustomInitialize, Base.Menu.CustomInitialize);
			Base.Menu.HelpTop = Utility.SetExistenceData(Dest.Menu.HelpTop, Base.Menu.HelpTop);
			Base.Menu.HelpContents = Utility.SetExistenceData(Dest.Menu.HelpContents, Base.Menu.HelpContents);
			Base.Menu.HelpAbout = Utility.SetExistenceData(Dest.Menu.HelpAbout, Base.Menu.HelpAbout);
			return Base;
		}

		/// <summary>
		/// Only OptionButtonTitle goes through the merge. PrinterName, fonts, sizes and colours
		/// stay as Base has them.
		/// </summary>
		private PrinterInfo MergeHeaderViewElement(PrinterInfo Base, PrinterInfo Dest)
		{
			Base.Header.OptionButtonTitle = Utility.SetExistenceData(Dest.Header.OptionButtonTitle, Base.Header.OptionButtonTitle);
			return Base;
		}

		private PrinterInfo MergeOutlookBarElement(PrinterInfo Base, PrinterInfo Dest)
		{
			// fDlBas starts true and turns false once a submenu named DownloadBASIC has received a
			// text, so the next DownloadBASIC lookup takes the second match in Dest rather than
			// the first. Example: if a Dest parent lists DownloadBASIC twice, with texts X and Y,
			// and the Base parent of the same name also lists it twice, the first Base entry gets
			// X and the second gets Y.
			bool fDlBas = true;

			foreach (OutLookMenu outLook in Base.OutLookBar.OutLockMenu)
			{
				// GetMenuText searches Dest's whole menu tree, so a top-level Base menu can take
				// its text from a Dest entry at any depth. A null result, meaning no match, keeps
				// Base's text.
				string Text = GetMenuText(outLook.ViewName, Dest.OutLookBar.OutLockMenu);
				if (Text != null)
				{
					outLook.Text = Text;
				}

				if ((outLook.SubMenu != null) && (outLook.SubMenu.Count != 0))
				{
					foreach (OutLookMenu menu in outLook.SubMenu)
					{
						Text = GetSubMenuText(outLook.ViewName, menu.ViewName, Dest.OutLookBar.OutLockMenu, fDlBas);
						if (Text != null)
						{
							menu.Text = Text;
							if (menu.ViewName == "DownloadBASIC")
							{
								fDlBas = false;
							}
						}
					}
				}
			}

			// Both context menus must exist; otherwise the context part stays as it is in Base.
			if ((Base.OutLookBar.OutLockContext != null) && (Dest.OutLookBar.OutLockContext != null))
			{
				Base.OutLookBar.OutLockContext.Text = Utility.SetExistenceData(Dest.OutLookBar.OutLockContext.Text,
																			   Base.OutLookBar.OutLockContext.Text);
				// ZModeDisp and DispCount let repeated submenus whose text is ZMode pair with the
				// Dest entries in turn. The first Base ZMode takes the first Dest ZMode. Each
				// later one sets DispCount to 1, skips the first Dest match and takes the next.
				// With three Base ZMode entries and two in Dest, they pair with Dest's first,
				// second and second.
				bool ZModeDisp = false;
				int DispCount = 0;
				foreach (OutLookMenu outLockContext in Base.OutLookBar.OutLockContext.SubMenu)
				{
					if (outLockContext.Text == "ZMode")
					{
						DispCount = (ZModeDisp) ? 1 : 0;
						ZModeDisp = true;
					}

					OutLookMenu context = null;
					foreach (OutLookMenu ctx in Dest.OutLookBar.OutLockContext.SubMenu)
					{
						// Context submenus are matched by Text, not by ViewName. The Dest entry's
						// ViewName is then copied onto the Base entry.
						if (outLockContext.Text == ctx.Text)
						{
							if ((outLockContext.Text == "ZMode") && (DispCount != 0))
							{
								DispCount = 0;
							}
							else
							{
								context = ctx;
								break;
							}
						}
					}

					if (context != null)
					{
						outLockContext.ViewName = context.ViewName;
						// Nested entries are then matched by ViewName within the chosen Dest
						// entry's subtree, and only when both sides have submenus.
						if ((outLockContext.SubMenu != null) && (outLockContext.SubMenu.Count != 0) &&
							(context.SubMenu.Count != 0))
						{
							foreach (OutLookMenu menu in outLockContext.SubMenu)
							{
								string Text = GetMenuText(menu.ViewName, context.SubMenu);
								if (Text != null)
								{
									menu.Text = Text;
								}
							}
						}
					}
				}
			}
			return Base;
		}

		/// <summary>
		/// Depth-first search for ViewName that returns the first match's Text, or null. fFirst set
		/// to false affects only the name DownloadBASIC: the first match is skipped and the flag
		/// reset, so a later match is returned. A node whose own name matches is not searched
		/// below, and the recursive calls use the default true.
		/// </summary>
		private string GetMenuText(string ViewName, List<OutLookMenu> menus, bool fFirst = true)
		{
			foreach (OutLookMenu menu in menus)
			{
				if (menu.ViewName == ViewName)
				{
					if (fFirst || (ViewName != "DownloadBASIC"))
					{
						return menu.Text;
					}
					else
					{
						fFirst = true;
					}
				}
				else
				{
					if ((menu.SubMenu != null) && (menu.SubMenu.Count != 0))
					{
						string Text = GetMenuText(ViewName, menu.SubMenu);
						if (Text != null)
						{
							return Text;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Looks only inside Dest menus whose ViewName equals the Base parent's. If several Dest
		/// menus share that name, the first one with a match supplies the text.
		/// </summary>
		private string GetSubMenuText(string ViewName, string SubViewName, List<OutLookMenu> menus, bool fDlBas)
		{
			foreach (OutLookMenu menu in menus)
			{
				if ((menu.ViewName == ViewName) && (menu.SubMenu != null) && (menu.SubMenu.Count != 0))
				{
					string Text = GetMenuText(SubViewName, menu.SubMenu, fDlBas);
					if (Text != null)
					{
						return Text;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Views are matched by Name. When Dest has no view of that name, the title is built by
		/// GetDestViewText from Base's own outlook menus, which by this point hold Dest's texts.
		/// </summary>
		private PrinterInfo MergeViewDataElement(PrinterInfo Base, PrinterInfo Dest)
		{
			foreach (ViewData data in Base.View)
			{
				ViewData DestView = GetViewData(data.Name, Dest);
				if (DestView == null)
				{
					data.Text = GetDestViewText(data, Base);
				}
				else
				{
					data.Text = DestView.Text;

					foreach (ItemData item in data.Item)
					{
						// Items without a Title cannot be matched and keep their Base values.
						if ((item.Title != null) && (item.Title != ""))
						{
							ItemData DestItem = GetItemData(item.Title, DestView);
							if (DestItem != null)
							{
								// A Base item whose Text is exactly None keeps it rather than
								// taking Dest's text.
								if (item.Text != "None")
								{
									item.Text = DestItem.Text;
								}

								// Unit is taken over only when both sides have one, so a Dest file
								// can neither add nor remove a unit.
								if ((item.Unit != null) && (DestItem.Unit != null))
								{
									item.Unit = DestItem.Unit;
								}

								// Select texts are copied by position only when both lists have
								// the same non-zero length, and Default and ExtendDefault are
								// copied only in that case. Example: three Base choices against
								// two Dest choices leave all three texts and both defaults
								// unchanged.
								if ((item.Select.Count > 0) && (DestItem.Select.Count > 0) &&
									(item.Select.Count == DestItem.Select.Count))
								{
									for (int nCnt = 0; nCnt < item.Select.Count; nCnt++)
									{
										if (DestItem.Select.Count > nCnt)
										{
											item.Select[nCnt].Text = DestItem.Select[nCnt].Text;
										}
									}
									item.Default = DestItem.Default;
									item.ExtendDefault = DestItem.ExtendDefault;
								}
								// Column texts are copied by position up to the shorter list; Base
								// columns past Dest's count keep their text.
								if ((item.Column.Count > 0) && (DestItem.Column.Count > 0))
								{
									for (int nCnt = 0; nCnt < item.Column.Count; nCnt++)
									{
										if (DestItem.Column.Count > nCnt)
										{
											item.Column[nCnt].Text = DestItem.Column[nCnt].Text;
										}
									}
								}
							}
						}
					}
				}
			}
			return Base;
		}

		/// <summary>
		/// Looks for View.Name first as a top-level menu that has no submenus, then among submenus.
		/// A submenu match joins parent and child texts with a space, so a parent Setting and a
		/// child LAN give "Setting LAN". A top-level menu that has submenus is not compared itself.
		/// If nothing matches, the view's own Text is returned.
		/// </summary>
		private string GetDestViewText(ViewData View, PrinterInfo Base)
		{
			foreach (OutLookMenu outLook in Base.OutLookBar.OutLockMenu)
			{
				if (outLook.SubMenu.Count == 0)
				{
					if (View.Name == outLook.ViewName)
					{
						return outLook.Text;
					}
				}
				else
				{
					foreach (OutLookMenu menu in outLook.SubMenu)
					{
						if (View.Name == menu.ViewName)
						{
							return outLook.Text + " " + menu.Text;
						}
					}
				}
			}
			return View.Text;
		}

		/// <summary>
		/// Returns the first view whose Name is equal, or null; a later view with the same name is
		/// never found.
		/// </summary>
		private ViewData GetViewData(string Name, PrinterInfo Info)
		{
			foreach (ViewData view in Info.View)
			{
				if (view.Name == Name)
				{
					return view;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first item whose Title equals the one given; items with a null Title never
		/// match.
		/// </summary>
		private ItemData GetItemData(string Title, ViewData View)
		{
			foreach (ItemData item in View.Item)
			{
				if ((item.Title != null) && (item.Title == Title))
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Interface columns are paired by index: Base texts a, b, c merged with Dest texts x, y
		/// become x, y, c. If an exception is thrown, Base is returned with the columns changed up
		/// to that point.
		/// </summary>
		private PrinterInfo MergeInterfaceElement(PrinterInfo Base, PrinterInfo Dest)
		{
			try
			{
				for (int nCnt = 0; nCnt < Base.Interface.Count; nCnt++)
				{
					if (Dest.Interface.Count > nCnt)
					{
						Base.Interface[nCnt].Text = Dest.Interface[nCnt].Text;
					}
				}
				return Base;
			}
			catch (Exception)
			{
				return Base;
			}
		}

		/// <summary>
		/// Same positional rule as MergeInterfaceElement, applied to the firmware columns.
		/// </summary>
		private PrinterInfo MergeDownloadElement(PrinterInfo Base, PrinterInfo Dest)
		{
			try
			{
				for (int nCnt = 0; nCnt < Base.Download.Firmware.Column.Count; nCnt++)
				{
					if (Dest.Download.Firmware.Column.Count > nCnt)
					{
						Base.Download.Firmware.Column[nCnt].Text = Dest.Download.Firmware.Column[nCnt].Text;
					}
				}
				return Base;
			}
			catch (Exception)
			{
				return Base;
			}
		}

		/// <summary>
		/// Same positional rule, applied to the HTMLROM table columns.
		/// </summary>
		private PrinterInfo MergeHTMLROMElement(PrinterInfo Base, PrinterInfo Dest)
		{
			try
			{
				for (int nCnt = 0; nCnt < Base.HtmlColumn.Count; nCnt++)
				{
					if (Dest.HtmlColumn.Count > nCnt)
					{
						Base.HtmlColumn[nCnt].Text = Dest.HtmlColumn[nCnt].Text;
					}
				}
				return Base;
			}
			catch (Exception)
			{
				return Base;
			}
		}

		/// <summary>
		/// Blocks are paired by DPI_Name and only when their Select counts are equal. Each matching
		/// Dest block is applied in turn.
		/// </summary>
		private PrinterInfo MergeTestPrintElement(PrinterInfo Base, PrinterInfo Dest)
		{
			TestPrintElement BaseTestPrint;
			TestPrintElement DestTestPrint;
			for (int nBase = 0; nBase < Base.TestPrint.Count; nBase++)
			{
				BaseTestPrint = Base.TestPrint[nBase];
				for (int nDest = 0; nDest < Dest.TestPrint.Count; nDest++)
				{
					DestTestPrint = Dest.TestPrint[nDest];
					if ((BaseTestPrint.DPI_Name == DestTestPrint.DPI_Name) &&
						 (BaseTestPrint.Select.Count == DestTestPrint.Select.Count))
					{
						for (int nCnt = 0; nCnt < BaseTestPrint.Select.Count; nCnt++)
						{
							// The default is compared with the Base text before the next line
							// overwrites that text; swapping the two steps would lose the match.
							// Example: choices 3 and 4 with SpeedDefault 4, against Dest texts "3
							// ips" and "4 ips", leave SpeedDefault as "4 ips".
							if (BaseTestPrint.Select[nCnt].Text == BaseTestPrint.SpeedDefault)
							{
								BaseTestPrint.SpeedDefault = DestTestPrint.Select[nCnt].Text;
							}
							BaseTestPrint.Select[nCnt].Text = DestTestPrint.Select[nCnt].Text;
						}
					}
				}
			}
			return Base;
		}

		/// <summary>
		/// Same positional rule, applied to the bonding list columns.
		/// </summary>
		private PrinterInfo MergeBondingElement(PrinterInfo Base, PrinterInfo Dest)
		{
			try
			{
				for (int nCnt = 0; nCnt < Base.BondingList.Column.Count; nCnt++)
				{
					if (Dest.BondingList.Column.Count > nCnt)
					{
						Base.BondingList.Column[nCnt].Text = Dest.BondingList.Column[nCnt].Text;
					}
				}
				return Base;
			}
			catch (Exception)
			{
				return Base;
			}
		}

		/// <summary>
		/// Same positional rule, applied to the basic file list columns.
		/// </summary>
		private PrinterInfo MergeBasicListElement(PrinterInfo Base, PrinterInfo Dest)
		{
			try
			{
				for (int nCnt = 0; nCnt < Base.BasicList.Column.Count; nCnt++)
				{
					if (Dest.BasicList.Column.Count > nCnt)
					{
						Base.BasicList.Column[nCnt].Text = Dest.BasicList.Column[nCnt].Text;
					}
				}
				return Base;
			}
			catch (Exception)
			{
				return Base;
			}
		}

		private PrinterInfo MergeFileFilterElement(PrinterInfo Base, PrinterInfo Dest)
		{
			try
			{
				foreach (FilterElement baseFile in Base.Filter)
				{
					foreach (FilterElement destFile in Dest.Filter)
					{
						if (baseFile.Name == destFile.Name)
						{
							break;
						}
					}
				}
				return Base;
			}
			catch (Exception)
			{
				return Base;
			}
		}

		private PrinterInfo MergeStringListElement(PrinterInfo Base, PrinterInfo Dest)
		{
			try
			{
				// Strings are paired by position only when both lists have the same count.
				// Example: Base with five strings and Dest with four leaves Base unchanged.
				if (Base.StringList.Count != Dest.StringList.Count)
				{
					return Base;
				}

				for (int nCnt = 0; nCnt < Base.StringList.Count; nCnt++)
				{
					if (Dest.StringList.Count > nCnt)
					{
						Base.StringList[nCnt] = Dest.StringList[nCnt];
					}
				}
				return Base;
			}
			catch (Exception)
			{
				return Base;
			}
		}

		private PrinterInfo MegreDataLoggingElement(PrinterInfo Base, PrinterInfo Dest)
		{
			return Base;
		}

		/// <summary>
		/// Same positional rule, applied to the ZMode font list columns; the other ZMode data stays
		/// as it is in Base.
		/// </summary>
		private PrinterInfo MergeZModeElement(PrinterInfo Base, PrinterInfo Dest)
		{
			try
			{
				for (int nCnt = 0; nCnt < Base.ZMode.FontList.Column.Count; nCnt++)
				{
					if (Dest.ZMode.FontList.Column.Count > nCnt)
					{
						Base.ZMode.FontList.Column[nCnt].Text = Dest.ZMode.FontList.Column[nCnt].Text;
					}
				}
				return Base;
			}
			catch (Exception)
			{
				return Base;
			}
		}
	}
}
