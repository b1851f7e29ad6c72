/*
 * Serializes a PrinterInfo object into an indented UTF-8 XML document and, when every write
 * succeeds, passes the finished file to Utility.EncryptFile. SavePrinter stores the given
 * PrinterInfo in the Printer field and opens one XmlTextWriter. It then calls WriteAllElement,
 * which opens the root element, calls the section writers in a fixed order and closes the root.
 * Every writer reads the shared Printer field, writes through the same writer, and closes each
 * element it opens, so the nesting stays balanced. Many sections and attributes are skipped when
 * their source value is null or their list is empty, so the file holds only what the PrinterInfo
 * carries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Text;

namespace XML_Editor
{
    /// <summary>
    /// Holds no state besides Printer, so one instance can save more than once. Each SavePrinter
    /// call replaces Printer before any writer runs.
    /// </summary>
    public class SavePrinterInfo
    {
        /// <summary>
        /// The PrinterInfo that every Write method reads. The empty object created here is replaced
        /// in SavePrinter before WriteAllElement runs, so the writers see the caller's object
        /// during a save.
        /// </summary>
        private PrinterInfo Printer = new PrinterInfo();

        /// <summary>
        /// Returns true only when the whole document, from declaration to root end tag, was
        /// written. Prt must supply every sub-object that the unconditional writers dereference,
        /// such as Command, Menu, Header, OutLookBar, Option with its LAN, Serial, Communication
        /// and Emulation, and Download. If one of them is null, the resulting exception is caught
        /// and the method returns false.
        /// </summary>
        public bool SavePrinter(string FileName, PrinterInfo Prt)
        {
            // Maps the caller's name to the path that is written. For example, "Printer.xm_"
            // becomes "Printer.xml". Replace changes every occurrence, and a name without ".xm_"
            // is used unchanged.
            string tmpFileName = FileName.Replace(".xm_", ".xml");

            // Must be set before WriteAllElement runs, because the writers read Printer instead of
            // taking the object as a parameter.
            Printer = Prt;

            // Opens tmpFileName for writing with UTF-8 encoding. XmlTextWriter creates the file,
            // or truncates and overwrites an existing one.
            XmlTextWriter Writer = new XmlTextWriter(tmpFileName, Encoding.UTF8);

            /*
                * Write XML File
                */
            bool fWritten = false;
            try
            {

                // Indented output puts each child element on its own line instead of writing the
                // whole document as a single line.
                Writer.Formatting = System.Xml.Formatting.Indented;
                // Writes the XML declaration, which names the writer's encoding. It has to come
                // before the root element.
                Writer.WriteStartDocument();
                // Writes the root element and every section. Any exception here skips the next two
                // statements, so fWritten stays false.
                WriteAllElement(Writer);
                // Closes any element still open and ends the document.
                Writer.WriteEndDocument();
                // Set only after the last write has succeeded. The finally block reads this flag
                // to choose between encrypting the file and deleting it.
                fWritten = true;
                // The finally block runs before this value reaches the caller. The file is
                // therefore closed and passed to Utility.EncryptFile before the caller sees true.
                return true;

            }
            catch (Exception)
            {
                // Any exception from the element writers is swallowed and reported only as false.
                // The half-written document is closed and dropped by the finally block.
                return false;
            }
            finally
            {
                // Closing flushes the buffered output and releases the file. This has to happen
                // before the file is encrypted or deleted.
                Writer.Close();
                // Only a complete document replaces the saved file; after a failed write the saved
                // file stays as it was.
                if (fWritten)
                {
                    // Runs on the closed, complete file. Whatever this call does finishes before
                    // SavePrinter returns true.
                    Utility.EncryptFile(tmpFileName);
                }
                else
                {
                    File.Delete(tmpFileName);
                }
            }
        }

        /// <summary>
        /// Builds the whole document body under one root element, whose name comes from
        /// Printer.Root. The call order below fixes the order of the root's children in the file.
        /// Each section writer leaves the writer at the same nesting level it found, so the final
        /// WriteEndElement closes the root.
        /// </summary>
        private void WriteAllElement(XmlTextWriter Writer)
        {
            /*
                 * Root Element 
                 */

            Writer.WriteStartElement(Printer.Root);
            // Help is written without a null check. Root attributes must be written here, before
            // the first child element, because XmlTextWriter rejects attributes once element
            // content has started.
            Writer.WriteAttributeString("Help", Printer.HelpFileName);
            // DefID appears only for a positive DefineID. A value of 7 gives DefID="7", while 0 or
            // a negative number leaves the attribute out.
            if (Printer.DefineID > 0)
            {
                Writer.WriteAttributeString("DefID", Printer.DefineID.ToString());
            }

            // Command, Menu, HeaderView, OutLookBar and Option are always written, because their
            // writers open their element without checking for data.
            WriteCommandElement(Writer);
            WriteMenuElement(Writer);
            WriteHeadeViewElement(Writer);
            WriteOutlookBarElement(Writer);
            WriteOptionElement(Writer);


            // ViewData and Interface come after the option section. An empty Printer.View or
            // Printer.Interface writes nothing for that section.
            WriteViewDatasElement(Writer);
            WriteIntrefaceElement(Writer);


            // From here on most writers skip their element when the source list is empty or its
            // Text is null. Download is the exception and is always written.
            WriteMaintenanceElement(Writer);
            WriteDownloadElement(Writer);
            WriteHTMLRomElement(Writer);
            WriteBasicListElement(Writer);
            WriteBondingListElement(Writer);

            // Gaiji, TestPrint, FileFilter and StringList write nothing when their source is
            // empty, or for Gaiji, when its Text is null.
            WriteGaijiElement(Writer);
            WriteTestPrintElement(Writer);
            WriteFileFilterElement(Writer);
            WriteStringListElement(Writer);

            WriteZModeElement(Writer);
            WriteDModeElement(Writer);
            WriteEModeElement(Writer);
            WriteIModeElement(Writer);
            WriteSModeElement(Writer);
            WriteWLANElement(Writer);
            WriteDataLogElement(Writer);

            // Closes the root element. This end call matches the root only because every section
            // writer above has closed all of its own elements.
            Writer.WriteEndElement();

        }

        /// <summary>
        /// Writes the Command element with six attributes always, and CommandVersion only when it
        /// is not null. The test is for null, so an empty CommandVersion still produces
        /// CommandVersion="".
        /// </summary>
        private void WriteCommandElement(XmlTextWriter Writer)
        {

            Writer.WriteStartElement("Command");
            Writer.WriteAttributeString("TPCLCommand", Printer.Command.TpclCommand);
            Writer.WriteAttributeString("Group", Printer.Command.Group);
            Writer.WriteAttributeString("GetCommand", Printer.Command.GetCommand);
            Writer.WriteAttributeString("SetCommand", Printer.Command.SetCommand);
            Writer.WriteAttributeString("Message", Printer.Command.Message);
            Writer.WriteAttributeString("Footer", Printer.Command.Footer);
            if (Printer.Command.CommandVersion != null)
            {
                Writer.WriteAttributeString("CommandVersion", Printer.Command.CommandVersion);
            }
            // The element text comes after all attributes, because the first content written
            // closes the start tag.
            Writer.WriteString(Printer.Command.Text);
            Writer.WriteEndElement();


        }
        /// <summary>
        /// Writes one Menu element with nineteen attributes, each written without a null check,
        /// followed by Menu.Text.
        /// </summary>
        private void WriteMenuElement(XmlTextWriter Writer)
        {
            Writer.WriteStartElement("Menu");
            Writer.WriteAttributeString("FileTop", Printer.Menu.FileTop);
            Writer.WriteAttributeString("FileImport", Printer.Menu.FileImport);
            Writer.WriteAttributeString("FileExport", Printer.Menu.FileExport);
            Writer.WriteAttributeString("FileExit", Printer.Menu.FileExit);
            Writer.WriteAttributeString("EditTop", Printer.Menu.EditTop);
            Writer.WriteAttributeString("EditAllSelect", Printer.Menu.EditAllSelect);
            Writer.WriteAttributeString("EditAllCancel", Printer.Menu.EditAllCancel);
            Writer.WriteAttributeString("EditTabSelect", Printer.Menu.EditTabSelect);
            Writer.WriteAttributeString("EditTabCancel", Printer.Menu.EditTabCancel);
            Writer.WriteAttributeString("ViewTop", Printer.Menu.ViewTop);
            Writer.WriteAttributeString("ViewAllClear", Printer.Menu.ViewAllClear);
            Writer.WriteAttributeString("ViewTabClear", Printer.Menu.ViewTabClear);
            Writer.WriteAttributeString("CustomTop", Printer.Menu.CustomTop);
            Writer.WriteAttributeString("CustomImport", Printer.Menu.CustomImport);
            Writer.WriteAttributeString("CustomExport", Printer.Menu.CustomExport);
            Writer.WriteAttributeString("CustomInitialize", Printer.Menu.CustomInitialize);
            Writer.WriteAttributeString("HelpTop", Printer.Menu.HelpTop);
            Writer.WriteAttributeString("HelpContents", Printer.Menu.HelpContents);
            Writer.WriteAttributeString("HelpAbout", Printer.Menu.HelpAbout);
            Writer.WriteString(Printer.Menu.Text);
            Writer.WriteEndElement();
        }
        /// <summary>
        /// Writes HeaderView. OptionButtonWidth and OptionButtonFontSize are converted with
        /// ToString, and the other attributes are written as given.
        /// </summary>
        private void WriteHeadeViewElement(XmlTextWriter Writer)
        {
            Writer.WriteStartElement("HeaderView");
            Writer.WriteAttributeString("PrinterName", Printer.Header.PrinterName);
            Writer.WriteAttributeString("Interface", Printer.Header.Interface);
            Writer.WriteAttributeString("OptionButtonTitle", Printer.Header.OptionButtonTitle);
            Writer.WriteAttributeString("OptionButtonWidth", Printer.Header.OptionButtonWidth.ToString());
            Writer.WriteAttributeString("OptionButtonFont", Printer.Header.OptionButtonFont);
            Writer.WriteAttributeString("OptionButtonFontSize", Printer.Header.OptionButtonFontSize.ToString());
            Writer.WriteAttributeString("Font", Printer.Header.Font);
            Writer.WriteAttributeString("BackColor", Printer.Header.BackColor);
            Writer.WriteString(Printer.Header.Text);
            Writer.WriteEndElement();
        }
        /// <summary>
        /// Writes the OutLookBar attributes first, then its Menu and ContextMenu children, and its
        /// own text last. Attributes cannot follow child elements, so this order must stay.
        /// </summary>
        private void WriteOutlookBarElement(XmlTextWriter Writer)
        {
            Writer.WriteStartElement("OutLookBar");
            Writer.WriteAttributeString("Title", Printer.OutLookBar.Title);
            Writer.WriteAttributeString("Font", Printer.OutLookBar.Font);
            Writer.WriteAttributeString("Size", Printer.OutLookBar.Size.ToString());
            Writer.WriteAttributeString("TopOffset", Printer.OutLookBar.TopOffset.ToString());
            Writer.WriteAttributeString("Interval", Printer.OutLookBar.Interval.ToString());
            Writer.WriteAttributeString("TextOffset", Printer.OutLookBar.TextOffset.ToString());
            Writer.WriteAttributeString("PanelWidth", Printer.OutLookBar.PanelWidth.ToString());
            Writer.WriteAttributeString("TabFontName", Printer.OutLookBar.TabFontName);
            Writer.WriteAttributeString("TabFontSize", Printer.OutLookBar.TabFontSize.ToString());
            Writer.WriteAttributeString("TabImage", Printer.OutLookBar.TabImage);
            Writer.WriteAttributeString("FrameColor", Printer.OutLookBar.FrameColor);

            // Outlook Menu
            WriteOutlookMenu(Writer);
            // Writes nothing when OutLockContext is null, so the context menu is optional while
            // the OutLookBar element is not.
            WriteOutlookContextMenu(Writer);
            Writer.WriteString(Printer.OutLookBar.Text);
            Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes two levels of nested Menu elements: each entry of OutLockMenu, with its SubMenu
        /// entries inside it. Deeper SubMenu levels are not visited, so a sub-entry's own SubMenu
        /// is not saved. A parent's text is written after its children, so in the file it follows
        /// the nested Menu elements.
        /// </summary>
        private void WriteOutlookMenu(XmlTextWriter Writer)
        {
            foreach (OutLookMenu outlook in Printer.OutLookBar.OutLockMenu)
            {
                Writer.WriteStartElement("Menu");
                Writer.WriteAttributeString("ViewName", outlook.ViewName);
                Writer.WriteAttributeString("ICON", outlook.ICON);
                foreach (OutLookMenu outlook1 in outlook.SubMenu)
                {
                    Writer.WriteStartElement("Menu");
                    Writer.WriteAttributeString("ViewName", outlook1.ViewName);
                    Writer.WriteAttributeString("ICON", outlook1.ICON);
                    Writer.WriteString(outlook1.Text);
                    Writer.WriteEndElement();
                }
                Writer.WriteString(outlook.Text);
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes a single ContextMenu element one level deeper than WriteOutlookMenu. ContextMenu
        /// holds Menu children, and each of those holds its own Menu children.
        /// </summary>
        private void WriteOutlookContextMenu(XmlTextWriter Writer)
        {
            if (Printer.OutLookBar.OutLockContext == null)
            {
                return;
            }

            Writer.WriteStartElement("ContextMenu");
            Writer.WriteAttributeString("ViewName", Printer.OutLookBar.OutLockContext.ViewName);
            Writer.WriteAttributeString("ICON", Printer.OutLookBar.OutLockContext.ICON);
            foreach (OutLookMenu outlook in Printer.OutLookBar.OutLockContext.SubMenu)
            {
                Writer.WriteStartElement("Menu");
                Writer.WriteAttributeString("ViewName", outlook.ViewName);
                Writer.WriteAttributeString("ICON", outlook.ICON);
                foreach (OutLookMenu outlook1 in outlook.SubMenu)
                {
                    Writer.WriteStartElement("Menu");
                    Writer.WriteAttributeString("ViewName", outlook1.ViewName);
                    Writer.WriteAttributeString("ICON", outlook1.ICON);
                    Writer.WriteString(outlook1.Text);
                    Writer.WriteEndElement();
                }
                Writer.WriteString(outlook.Text);
                Writer.WriteEndElement();
            }
            // The context text goes after the nested menus, matching the order used for
            // OutLookBar.
            Writer.WriteString(Printer.OutLookBar.OutLockContext.Text);
            Writer.WriteEndElement();
        }


        /// <summary>
        /// Writes the Option element. Multi and MaxComm are always written, and five further
        /// attributes only when they are not null. Then comes one child per connection kind: USB
        /// repeats for each list item, Bluetooth and File are bare flags, and LAN, Serial and
        /// CommunicationProcedure appear only when their Text is not null.
        /// </summary>
        private void WriteOptionElement(XmlTextWriter Writer)
        {
            Writer.WriteStartElement("Option");
            Writer.WriteAttributeString("Multi", Printer.Option.Multi);
            Writer.WriteAttributeString("MaxComm", Printer.Option.MaxComm);
            if (Printer.Option.SettingMode != null)
            {
                Writer.WriteAttributeString("SettingMode", Printer.Option.SettingMode);
            }
            if (Printer.Option.IdolCheck != null)
            {
                Writer.WriteAttributeString("IdolCheck", Printer.Option.IdolCheck);
            }
            if (Printer.Option.WLANAuthType != null)
            {
                Writer.WriteAttributeString("WLANAuthType", Printer.Option.WLANAuthType);
            }
            if (Printer.Option.ModeCheck != null)
            {
                Writer.WriteAttributeString("ModeCheck", Printer.Option.ModeCheck);
            }
            if (Printer.Option.CheckESCPOSStatus != null)
            {
                Writer.WriteAttributeString("CheckESCPOSStatus", Printer.Option.CheckESCPOSStatus);
            }
            // All attributes of Option must be written above this loop, because the first USB
            // child ends Option's start tag.
            foreach (USBElement usb in Printer.Option.USB)
            {
                Writer.WriteStartElement("USB");
                Writer.WriteAttributeString("Multi", usb.Multi);
                Writer.WriteAttributeString("Vender", usb.Vender);
                Writer.WriteAttributeString("Product", usb.Product);
                Writer.WriteString(usb.Text);
                Writer.WriteEndElement();
            }
            // A true flag writes an empty element with no attributes or text, which XmlTextWriter
            // emits in self-closing form. A false flag writes nothing.
            if (Printer.Option.Bluetooth)
            {
                Writer.WriteStartElement("Bluetooth");
                Writer.WriteEndElement();
            }
            if (Printer.Option.File)
            {
                Writer.WriteStartElement("File");
                Writer.WriteEndElement();
            }
            // The Text property, not Port or Multi, decides whether LAN is saved. A LAN with a
            // port but null Text is left out.
            if (Printer.Option.LAN.Text != null)
            {
                Writer.WriteStartElement("LAN");
                Writer.WriteAttributeString("Multi", Printer.Option.LAN.Multi);
                // Port is converted with ToString, so a port of 8000 is written as Port="8000".
                Writer.WriteAttributeString("Port", Printer.Option.LAN.Port.ToString());
                Writer.WriteString(Printer.Option.LAN.Text);
                Writer.WriteEndElement();
            }
            // Serial is also gated on its Text. When it is written, all five settings are written
            // as given, with no null checks.
            if (Printer.Option.Serial.Text != null)
            {
                Writer.WriteStartElement("Serial");
                Writer.WriteAttributeString("Default", Printer.Option.Serial.Default);
                Writer.WriteAttributeString("BaudRate", Printer.Option.Serial.BaudRate);
                Writer.WriteAttributeString("DataLength", Printer.Option.Serial.DataLength);
                Writer.WriteAttributeString("Parity", Printer.Option.Serial.Parity);
                Writer.WriteAttributeString("StopBit", Printer.Option.Serial.StopBit);
                Writer.WriteString(Printer.Option.Serial.Text);
                Writer.WriteEndElement();
            }
            /*
             * CommunicationProcedure
             */
            if (Printer.Option.Communication.Text != null)
            {
                // Only DownloadProc is written as an attribute, and it has no null check.
                Writer.WriteStartElement("CommunicationProcedure");
                Writer.WriteAttributeString("DownloadProc", Printer.Option.Communication.DownloadProc);
                Writer.WriteString(Printer.Option.Communication.Text);
                Writer.WriteEndElement();
            }
            /*
             * Emulation
             */
            if (Printer.Option.Emulation.Auto)
            {
                // Lower-case "true" and "false" are written explicitly, because bool.ToString
                // would give "True" and "False". The element text is always "true", since this
                // block runs only when Auto is set; a false Auto leaves the element out entirely.
                Writer.WriteStartElement("EmulationAuto");
                Writer.WriteAttributeString("ZMode", Printer.Option.Emulation.ZMode ? "true" : "false");
                Writer.WriteAttributeString("SMode", Printer.Option.Emulation.SMode ? "true" : "false");
                Writer.WriteAttributeString("DMode", Printer.Option.Emulation.DMode ? "true" : "false");
                Writer.WriteAttributeString("EMode", Printer.Option.Emulation.EMode ? "true" : "false");
                Writer.WriteAttributeString("IMode", Printer.Option.Emulation.IMode ? "true" : "false");
                Writer.WriteString(Printer.Option.Emulation.Auto ? "true" : "false");
                Writer.WriteEndElement();
            }
            // Closes Option after all of its children.
            Writer.WriteEndElement();
        }



        /// <summary>
        /// Writes one ViewData element per view, in list order, each holding one Item per entry of
        /// view.Item and followed by view.Text. Name is always written, and Title only when it is
        /// not null.
        /// </summary>
        private void WriteViewDatasElement(XmlTextWriter Writer)
        {
            foreach (ViewData view in Printer.View)
            {
                Writer.WriteStartElement("ViewData");
                Writer.WriteAttributeString("Name", view.Name);
                if (view.Title != null)
                {
                    Writer.WriteAttributeString("Title", view.Title);
                }
                foreach (ItemData item in view.Item)
                {
                    WriteItemDataElement(Writer, item);
                }
                Writer.WriteString(view.Text);
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes one Item element. Each of its twenty-one attributes is emitted only when its
        /// property is not null, so an empty string still produces an attribute with an empty
        /// value. Attributes appear in the order of the checks below, followed by the List children
        /// from Item.Select, then the optional ColumnList, then Item.Text.
        /// </summary>
        private void WriteItemDataElement(XmlTextWriter Writer, ItemData Item)
        {
            Writer.WriteStartElement("Item");
            if (Item.Title != null)
            {
                Writer.WriteAttributeString("Title", Item.Title);
            }
            if (Item.type != null)
            {
                Writer.WriteAttributeString("type", Item.type);
            }
            if (Item.Location != null)
            {
                Writer.WriteAttributeString("Location", Item.Location);
            }
            if (Item.Offset != null)
            {
                Writer.WriteAttributeString("Offset", Item.Offset);
            }
            if (Item.Size != null)
            {
                Writer.WriteAttributeString("Size", Item.Size);
            }
            if (Item.DataType != null)
            {
                Writer.WriteAttributeString("DataType", Item.DataType);
            }
            if (Item.Default != null)
            {
                Writer.WriteAttributeString("Default", Item.Default);
            }
            if (Item.DataFormat != null)
            {
                Writer.WriteAttributeString("DataFormat", Item.DataFormat);
            }
            if (Item.Unit != null)
            {
                Writer.WriteAttributeString("Unit", Item.Unit);
            }
            if (Item.Flag != null)
            {
                Writer.WriteAttributeString("Flag", Item.Flag);
            }
            if (Item.ParamType != null)
            {
                Writer.WriteAttributeString("ParamType", Item.ParamType);
            }
            if (Item.Event != null)
            {
                Writer.WriteAttributeString("Event", Item.Event);
            }
            if (Item.EventProcess != null)
            {
                Writer.WriteAttributeString("EventProcess", Item.EventProcess);
            }
            if (Item.ExtendDefault != null)
            {
                Writer.WriteAttributeString("ExtendDefault", Item.ExtendDefault);
            }
            if (Item.Length != null)
            {
                Writer.WriteAttributeString("Length", Item.Length);
            }
            if (Item.CharacterCasing != null)
            {
                Writer.WriteAttributeString("CharacterCasing", Item.CharacterCasing);
            }
            if (Item.Encrypt != null)
            {
                Writer.WriteAttributeString("Encrypt", Item.Encrypt);
            }
            if (Item.TextAlignment != null)
            {
                Writer.WriteAttributeString("TextAlignment", Item.TextAlignment);
            }
            if (Item.Communicate != null)
            {
                Writer.WriteAttributeString("Communicate", Item.Communicate);
            }
            if (Item.NotEditableList != null)
            {
                Writer.WriteAttributeString("NotEditableList", Item.NotEditableList);
            }
            if (Item.NotEditableItem != null)
            {
                Writer.WriteAttributeString("NotEditableItem", Item.NotEditableItem);
            }

            // Each Select entry becomes a List child with an optional Code attribute and the
            // entry's Text as content. The order of Item.Select is kept.
            foreach (SelectListElement st in Item.Select)
            {
                Writer.WriteStartElement("List");

                if (st.Code != null)
                {
                    Writer.WriteAttributeString("Code", st.Code);
                }

                Writer.WriteString(st.Text);
                Writer.WriteEndElement();
            }

            // Writes nothing when Item.Column is empty.
            WriteColumnListElement(Writer, Item.Column);

            // The text goes after the List and ColumnList children, so in mixed content it follows
            // the child elements.
            if (Item.Text != null)
            {
                Writer.WriteString(Item.Text);
            }

            // WriteFullEndElement always writes a separate </Item> end tag, even for an Item with
            // no content. WriteEndElement would produce the self-closing <Item ... /> form for an
            // empty element.
            Writer.WriteFullEndElement();
        }

        /// <summary>
        /// Shared by Item, Interface, Firmware, BasicList, BondingList and ZModeFontList to write a
        /// ColumnList wrapper with one Column child per entry. An empty list writes nothing, not
        /// even the wrapper, so callers may pass empty lists.
        /// </summary>
        private void WriteColumnListElement(XmlTextWriter Writer, List<ColumnElement> ColumnList)
        {
            if (ColumnList.Count > 0)
            {
                Writer.WriteStartElement("ColumnList");
                foreach (ColumnElement col in ColumnList)
                {
                    Writer.WriteStartElement("Column");

                    // A Width of 0 is treated as unset and omitted: Width 150 gives Width="150",
                    // while Width 0 gives no attribute. HTMLROM columns, which are written
                    // elsewhere, keep a zero width.
                    if (col.Width != 0)
                    {
                        Writer.WriteAttributeString("Width", col.Width.ToString());
                    }
                    if (col.Position != null)
                    {
                        Writer.WriteAttributeString("Position", col.Position);
                    }
                    Writer.WriteString(col.Text);
                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Wraps the shared ColumnList in an Interface element. The Count check keeps an empty
        /// Interface element out of the file, because WriteColumnListElement alone would still
        /// leave the wrapper behind.
        /// </summary>
        private void WriteIntrefaceElement(XmlTextWriter Writer)
        {
            if (Printer.Interface.Count > 0)
            {

                Writer.WriteStartElement("Interface");
                WriteColumnListElement(Writer, Printer.Interface);
                Writer.WriteEndElement();
            }
        }


        /// <summary>
        /// Writes Maintenance only when its Text is not null. BlockSize and NumBlock are omitted
        /// unless positive, so a value of 0 leaves the attribute out.
        /// </summary>
        private void WriteMaintenanceElement(XmlTextWriter Writer)
        {
            if (Printer.Maintenance.Text != null)
            {
                Writer.WriteStartElement("Maintenance");
                if (Printer.Maintenance.BlockSize > 0)
                {
                    Writer.WriteAttributeString("BlockSize", Printer.Maintenance.BlockSize.ToString());
                }
                if (Printer.Maintenance.NumBlock > 0)
                {
                    Writer.WriteAttributeString("NumBlock", Printer.Maintenance.NumBlock.ToString());
                }
                Writer.WriteString(Printer.Maintenance.Text);
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Download is written unconditionally and always contains a Firmware child, because
        /// WriteDownloadFirmwaerElement opens Firmware without a check. BASIC and OpenTypeFont
        /// follow only when their Text is not null, and the call order fixes their order in the
        /// file.
        /// </summary>
        private void WriteDownloadElement(XmlTextWriter Writer)
        {
            Writer.WriteStartElement("Download");

            WriteDownloadFirmwaerElement(Writer);

            WriteDownloadBasicElement(Writer);

            WriteDownloadOTFElement(Writer);

            Writer.WriteEndElement();
        }
        /// <summary>
        /// Writes Firmware with up to ten optional attributes, then its ColumnList, its Section
        /// children and an optional FreeSection wrapper. Firmware has no text of its own, so a
        /// firmware entry with no data yields an empty element.
        /// </summary>
        private void WriteDownloadFirmwaerElement(XmlTextWriter Writer)
        {

            Writer.WriteStartElement("Firmware");
            if (Printer.Download.Firmware.EXT != null)
            {
                Writer.WriteAttributeString("EXT", Printer.Download.Firmware.EXT);
            }
            if (Printer.Download.Firmware.DownloadMode != null)
            {
                Writer.WriteAttributeString("DownloadMode", Printer.Download.Firmware.DownloadMode);
            }
            if (Printer.Download.Firmware.DownloadProc != null)
            {
                Writer.WriteAttributeString("DownloadProc", Printer.Download.Firmware.DownloadProc);
            }
            if (Printer.Download.Firmware.CheckFooter != null)
            {
                Writer.WriteAttributeString("CheckFooter", Printer.Download.Firmware.CheckFooter);
            }
            if (Printer.Download.Firmware.MulutiDL != null)
            {
                Writer.WriteAttributeString("MulutiDL", Printer.Download.Firmware.MulutiDL);
            }
            if (Printer.Download.Firmware.DownloadModeVisible != null)
            {
                Writer.WriteAttributeString("DownloadModeVisible", Printer.Download.Firmware.DownloadModeVisible);
            }
            if (Printer.Download.Firmware.DivideSize != null)
            {
                Writer.WriteAttributeString("DivideSize", Printer.Download.Firmware.DivideSize);
            }
            if (Printer.Download.Firmware.DivideSend != null)
            {
                Writer.WriteAttributeString("DivideSend", Printer.Download.Firmware.DivideSend);
            }
            if (Printer.Download.Firmware.SerialDivideSend != null)
            {
                Writer.WriteAttributeString("SerialDivideSend", Printer.Download.Firmware.SerialDivideSend);
            }
            if (Printer.Download.Firmware.SerialDivideSize != null)
            {
                Writer.WriteAttributeString("SerialDivideSize", Printer.Download.Firmware.SerialDivideSize);
            }
            // ColumnList
            if (Printer.Download.Firmware.Column.Count > 0)
            {
                WriteColumnListElement(Writer, Printer.Download.Firmware.Column);
            }


            // Sections sit directly under Firmware, while FreeSection entries are grouped under
            // their own wrapper. Both use the same Section format.
            foreach (FirmSectionElement section in Printer.Download.Firmware.Section)
            {
                WriteFirmwareSectionElement(Writer, section);
            }

            // The FreeSection wrapper is written only when FreeSection has entries.
            if (Printer.Download.Firmware.FreeSection.Count > 0)
            {
                Writer.WriteStartElement("FreeSection");
                foreach (FirmSectionElement section in Printer.Download.Firmware.FreeSection)
                {
                    WriteFirmwareSectionElement(Writer, section);
                }
                Writer.WriteEndElement();
            }
            Writer.WriteEndElement();

        }

        /// <summary>
        /// Writes one Section with five optional attributes and its text. It closes with
        /// WriteFullEndElement, so an empty section still gets a separate &lt;/Section&gt; tag.
        /// </summary>
        private void WriteFirmwareSectionElement(XmlTextWriter Writer, FirmSectionElement Section)
        {
            Writer.WriteStartElement("Section");
            if (Section.Name != null)
            {
                Writer.WriteAttributeString("Name", Section.Name);
            }
            if (Section.Model != null)
            {
                Writer.WriteAttributeString("Model", Section.Model);
            }
            if (Section.PCBoard != null)
            {
                Writer.WriteAttributeString("PCBoard", Section.PCBoard);
            }
            if (Section.FixedData != null)
            {
                Writer.WriteAttributeString("FixedData", Section.FixedData);
            }
            if (Section.Board != null)
            {
                Writer.WriteAttributeString("Board", Section.Board);
            }
            Writer.WriteString(Section.Text);
            Writer.WriteFullEndElement();
        }

        /// <summary>
        /// The element name is upper-case BASIC. Once Text is set, EncodeType is written without a
        /// null check.
        /// </summary>
        private void WriteDownloadBasicElement(XmlTextWriter Writer)
        {
            if (Printer.Download.Basic.Text != null)
            {
                Writer.WriteStartElement("BASIC");
                Writer.WriteAttributeString("EncodeType", Printer.Download.Basic.EncodeType);
                Writer.WriteString(Printer.Download.Basic.Text);
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes OpenTypeFont only when its Text is not null. A PreInstalledFont child is added
        /// only for a value that is neither null nor empty, and the element's own text follows that
        /// child.
        /// </summary>
        private void WriteDownloadOTFElement(XmlTextWriter Writer)
        {
            /*
           * Write Open Type Font
           */
            if (Printer.Download.OpenTypeFont.Text != null)
            {
                Writer.WriteStartElement("OpenTypeFont");
                if (Printer.Download.OpenTypeFont.PreInstalledFont != null && Printer.Download.OpenTypeFont.PreInstalledFont != "")
                {
                    Writer.WriteStartElement("PreInstalledFont");
                    Writer.WriteString(Printer.Download.OpenTypeFont.PreInstalledFont);
                    Writer.WriteEndElement();
                }
                Writer.WriteString(Printer.Download.OpenTypeFont.Text);
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes HTMLROM only when Printer.HTMLRom has entries; HtmlColumn alone never causes the
        /// element to be written. The column list is written inline, not through
        /// WriteColumnListElement, so Width and Position are always written, including a zero
        /// Width.
        /// </summary>
        private void WriteHTMLRomElement(XmlTextWriter Writer)
        {
            if (Printer.HTMLRom.Count > 0)
            {
                Writer.WriteStartElement("HTMLROM");
                if (Printer.HtmlColumn.Count > 0)
                {
                    Writer.WriteStartElement("ColumnList");
                    foreach (ColumnElement col in Printer.HtmlColumn)
                    {
                        Writer.WriteStartElement("Column");
                        Writer.WriteAttributeString("Width", col.Width.ToString());
                        Writer.WriteAttributeString("Position", col.Position);
                        Writer.WriteString(col.Text);
                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                }
                // The element name depends on position: index 0 is written as HTML and every later
                // entry as WMON. With three entries the children are HTML, WMON, WMON, so
                // reordering HTMLRom changes which entry is saved as HTML.
                for (int cnt = 0; cnt < Printer.HTMLRom.Count; cnt++)
                {
                    Writer.WriteStartElement(cnt == 0 ? "HTML" : "WMON");
                    if (Printer.HTMLRom[cnt].ROMType != null)
                    {
                        Writer.WriteAttributeString("ROMType", Printer.HTMLRom[cnt].ROMType);
                    }
                    if (Printer.HTMLRom[cnt].Section != null)
                    {
                        Writer.WriteAttributeString("Section", Printer.HTMLRom[cnt].Section);
                    }
                    if (Printer.HTMLRom[cnt].Address != null)
                    {
                        Writer.WriteAttributeString("Address", Printer.HTMLRom[cnt].Address);
                    }
                    if (Printer.HTMLRom[cnt].Size != null)
                    {
                        Writer.WriteAttributeString("Size", Printer.HTMLRom[cnt].Size);
                    }
                    if (Printer.HTMLRom[cnt].PreInstalledFont != null)
                    {
                        Writer.WriteAttributeString("PreInstalledFont", Printer.HTMLRom[cnt].PreInstalledFont);
                    }
                    if (Printer.HTMLRom[cnt].PCInfo != null)
                    {
                        Writer.WriteAttributeString("PCInfo", Printer.HTMLRom[cnt].PCInfo);
                    }
                    // SearchFolder children come after all attributes, one per folder string in
                    // list order. The ROM elements carry no text of their own.
                    foreach (string folder in Printer.HTMLRom[cnt].SearchFolder)
                    {
                        Writer.WriteStartElement("SearchFolder");
                        Writer.WriteString(folder);
                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// The Column list, not the font settings, decides whether BasicList is written. With no
        /// columns, the four font attributes are dropped even when they are set.
        /// </summary>
        private void WriteBasicListElement(XmlTextWriter Writer)
        {
            if (Printer.BasicList.Column.Count > 0)
            {
                Writer.WriteStartElement("BasicList");
                if (Printer.BasicList.FontName != null)
                {
                    Writer.WriteAttributeString("FontName", Printer.BasicList.FontName);
                }
                if (Printer.BasicList.FontSize != null)
                {
                    Writer.WriteAttributeString("FontSize", Printer.BasicList.FontSize);
                }
                if (Printer.BasicList.FontStyle != null)
                {
                    Writer.WriteAttributeString("FontStyle", Printer.BasicList.FontStyle);
                }
                if (Printer.BasicList.ColumnHeight != null)
                {
                    Writer.WriteAttributeString("ColumnHeight", Printer.BasicList.ColumnHeight);
                }
                WriteColumnListElement(Writer, Printer.BasicList.Column);
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Same layout and rule as BasicList, read from Printer.BondingList.
        /// </summary>
        private void WriteBondingListElement(XmlTextWriter Writer)
        {
            if (Printer.BondingList.Column.Count > 0)
            {
                Writer.WriteStartElement("BondingList");
                if (Printer.BondingList.FontName != null)
                {
                    Writer.WriteAttributeString("FontName", Printer.BondingList.FontName);
                }
                if (Printer.BondingList.FontSize != null)
                {
                    Writer.WriteAttributeString("FontSize", Printer.BondingList.FontSize);
                }
                if (Printer.BondingList.FontStyle != null)
                {
                    Writer.WriteAttributeString("FontStyle", Printer.BondingList.FontStyle);
                }
                if (Printer.BondingList.ColumnHeight != null)
                {
                    Writer.WriteAttributeString("ColumnHeight", Printer.BondingList.ColumnHeight);
                }
                WriteColumnListElement(Writer, Printer.BondingList.Column);
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Written only when Gaiji.Text is not null. GaijiWidth and LabelGap are optional
        /// attributes.
        /// </summary>
        private void WriteGaijiElement(XmlTextWriter Writer)
        {
            if (Printer.Gaiji.Text != null)
            {
                Writer.WriteStartElement("Gaiji");
                if (Printer.Gaiji.GaijiWidth != null)
                {
                    Writer.WriteAttributeString("GaijiWidth", Printer.Gaiji.GaijiWidth);
                }
                if (Printer.Gaiji.LabelGap != null)
                {
                    Writer.WriteAttributeString("LabelGap", Printer.Gaiji.LabelGap);
                }
                Writer.WriteString(Printer.Gaiji.Text);
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes TestPrint with one child per TestPrintElement, each child named by its entry's
        /// DPI_Name value. Inside each child the order is SPEEDLIST, LabelLength, LabelWidth,
        /// XSCommandParam, then the Pattern elements, and any of these writers may write nothing.
        /// </summary>
        private void WriteTestPrintElement(XmlTextWriter Writer)
        {
            if (Printer.TestPrint.Count > 0)
            {
                Writer.WriteStartElement("TestPrint");
                foreach (TestPrintElement test in Printer.TestPrint)
                {
                    // The value of DPI_Name becomes the tag itself, so two entries with the same
                    // DPI_Name produce two sibling elements with the same name.
                    Writer.WriteStartElement(test.DPI_Name);
                    // Write Speed List
                    WriteTestPrintSpeedElement(Writer, test);

                    // Write LabelLength

                    WriteTestPrintLabelLengthElement(Writer, test.LabelLength);

                    // Write LabelWidth

                    WriteTestPrintLabelWidthElement(Writer, test.LabelWidth);

                    // Write XSCommand

                    WriteTestPrintXSCommandElement(Writer, test.XSCmd);

                    // Write Print Pattern
                    WriteTestPrintPatternElement(Writer, test.Pattern);

                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// SPEEDLIST is written only when the entry has Select items. Default is always written,
        /// then one List per Select item, then SpeedText after the List children when it is not
        /// null.
        /// </summary>
        private void WriteTestPrintSpeedElement(XmlTextWriter Writer, TestPrintElement TestPrint)
        {
            if (TestPrint.Select.Count > 0)
            {
                Writer.WriteStartElement("SPEEDLIST");
                Writer.WriteAttributeString("Default", TestPrint.SpeedDefault);
                foreach (SelectListElement st in TestPrint.Select)
                {
                    Writer.WriteStartElement("List");

                    if (st.Code != null)
                    {
                        Writer.WriteAttributeString("Code", st.Code);
                    }

                    Writer.WriteString(st.Text);
                    Writer.WriteEndElement();
                }
                if (TestPrint.SpeedText != null)
                {
                    Writer.WriteString(TestPrint.SpeedText);
                }
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// LabelLength is gated on DataFormat, not Text. When it is written, Text follows the
        /// attribute as the element content.
        /// </summary>
        private void WriteTestPrintLabelLengthElement(XmlTextWriter Writer, LabelLengthWidthElement Length)
        {
            if (Length.DataFormat != null)
            {
                Writer.WriteStartElement("LabelLength");
                Writer.WriteAttributeString("DataFormat", Length.DataFormat);
                Writer.WriteString(Length.Text);
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Same rule as LabelLength: DataFormat decides whether LabelWidth appears, and Text
        /// becomes its content.
        /// </summary>
        private void WriteTestPrintLabelWidthElement(XmlTextWriter Writer, LabelLengthWidthElement Width)
        {
            if (Width.DataFormat != null)
            {
                Writer.WriteStartElement("LabelWidth");
                Writer.WriteAttributeString("DataFormat", Width.DataFormat);
                Writer.WriteString(Width.Text);
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// XSCommandParam is written only when XSCmd.Text is not null. Its nine parameters are each
        /// optional attributes, written in the order below.
        /// </summary>
        private void WriteTestPrintXSCommandElement(XmlTextWriter Writer, XSCommandElement XSCmd)
        {
            if (XSCmd.Text != null)
            {
                Writer.WriteStartElement("XSCommandParam");
                if (XSCmd.IssueCnt != null)
                {
                    Writer.WriteAttributeString("IssueCnt", XSCmd.IssueCnt);
                }
                if (XSCmd.CutInterval != null)
                {
                    Writer.WriteAttributeString("CutInterval", XSCmd.CutInterval);
                }
                if (XSCmd.Sensor != null)
                {
                    Writer.WriteAttributeString("Sensor", XSCmd.Sensor);
                }
                if (XSCmd.IssueMode != null)
                {
                    Writer.WriteAttributeString("IssueMode", XSCmd.IssueMode);
                }
                if (XSCmd.Speed != null)
                {
                    Writer.WriteAttributeString("Speed", XSCmd.Speed);
                }
                if (XSCmd.IssueType != null)
                {
                    Writer.WriteAttributeString("IssueType", XSCmd.IssueType);
                }
                if (XSCmd.Rotation != null)
                {
                    Writer.WriteAttributeString("Rotation", XSCmd.Rotation);
                }
                if (XSCmd.SubSensor != null)
                {
                    Writer.WriteAttributeString("SubSensor", XSCmd.SubSensor);
                }
                if (XSCmd.ResStatus != null)
                {
                    Writer.WriteAttributeString("ResStatus", XSCmd.ResStatus);
                }
                Writer.WriteString(XSCmd.Text);
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes one Pattern element per entry of PatternList, with optional type, DotPattern and
        /// SourceFile attributes. The element text comes, by position, from the first item titled
        /// "PrintPattern" in Printer.View when one exists; otherwise it is the pattern's own Text.
        /// </summary>
        private void WriteTestPrintPatternElement(XmlTextWriter Writer, List<PrintPatternElement> PatternList)
        {
            ItemData PP = null;
            int Cnt;

            // Finds the first item titled exactly "PrintPattern", scanning the views in order. The
            // inner break leaves only the item loop, so the PP check below stops the view loop as
            // well. This search is repeated on every call, once per TestPrint entry.
            foreach (ViewData view in Printer.View)
            {
                foreach (ItemData item in view.Item)
                {
                    if (item.Title == "PrintPattern")
                    {
                        PP = item;
                        break;
                    }
                }
                if (PP != null)
                {
                    break;
                }
            }

            // Cnt starts at 0 on each call, so every TestPrint entry takes its texts from the
            // start of PP.Select. With two patterns and Select texts A, B and C, the patterns get
            // A and B, and C is not used.
            Cnt = 0;

            foreach (PrintPatternElement ppe in PatternList)
            {
                Writer.WriteStartElement("Pattern");
                if (ppe.type != null)
                {
                    Writer.WriteAttributeString("type", ppe.type);
                }
                if (ppe.DotPattern != null)
                {
                    Writer.WriteAttributeString("DotPattern", ppe.DotPattern);
                }
                if (ppe.SourceFile != null)
                {
                    Writer.WriteAttributeString("SourceFile", ppe.SourceFile);
                }
                // The PrintPattern item must have at least as many Select entries as there are
                // patterns, or indexing throws and the save returns false. Without such an item
                // the pattern keeps its own text.
                Writer.WriteString(PP != null ? PP.Select[Cnt++].Text : ppe.Text);
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Written only when Printer.Filter has entries. Each Filter carries its Name attribute and
        /// its text.
        /// </summary>
        private void WriteFileFilterElement(XmlTextWriter Writer)
        {
            if (Printer.Filter.Count > 0)
            {
                Writer.WriteStartElement("FileFilter");
                foreach (FilterElement filter in Printer.Filter)
                {
                    Writer.WriteStartElement("Filter");
                    Writer.WriteAttributeString("Name", filter.Name);
                    Writer.WriteString(filter.Text);
                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes the strings two levels deep, StringList then SecurityInfo, with one String child
        /// per entry. The two end calls below close SecurityInfo first and then StringList.
        /// </summary>
        private void WriteStringListElement(XmlTextWriter Writer)
        {
            if (Printer.StringList.Count > 0)
            {
                Writer.WriteStartElement("StringList");
                Writer.WriteStartElement("SecurityInfo");
                foreach (string str in Printer.StringList)
                {
                    Writer.WriteStartElement("String");
                    Writer.WriteString(str);
                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// FontList.FontName gates the whole ZMode section; when it is null, the conversion table
        /// and font lists are not saved even if they hold data. Inside ZMode, ZModeFontList comes
        /// first, then FontConvertTable, FontChangeTable and the four TPCL font lists, each skipped
        /// when empty.
        /// </summary>
        private void WriteZModeElement(XmlTextWriter Writer)
        {
            if (Printer.ZMode.FontList.FontName != null)
            {
                Writer.WriteStartElement("ZMode");

                // Write Font List

                WriteZModeFontListElement(Writer, Printer.ZMode.FontList);

                // Write Convert List

                WriteZModeFontConvertElement(Writer, Printer.ZMode.FontConvert);

                // Write Change List

                if (Printer.ZMode.FontChange.Text != null)
                {
                    // FontChangeTable holds only text and is written when that text is not null.
                    Writer.WriteStartElement("FontChangeTable");
                    Writer.WriteString(Printer.ZMode.FontChange.Text);
                    Writer.WriteEndElement();
                }

                // Write TPCL Bitmap Font List 

                if (Printer.ZMode.ZModeBitmapFontList.Count > 0)
                {
                    // The four TPCL font lists share one shape: a wrapper element with one Font
                    // child per string, kept in list order.
                    Writer.WriteStartElement("TPCLBitmapFontList");
                    foreach (string str in Printer.ZMode.ZModeBitmapFontList)
                    {
                        Writer.WriteStartElement("Font");
                        Writer.WriteString(str);
                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                }

                // Write TPCL Gaiji List 

                if (Printer.ZMode.ZModeGaijiList.Count > 0)
                {
                    Writer.WriteStartElement("TPCLGaijiFontList");
                    foreach (string str in Printer.ZMode.ZModeGaijiList)
                    {
                        Writer.WriteStartElement("Font");
                        Writer.WriteString(str);
                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                }

                // Write TPCL Outline Font List

                if (Printer.ZMode.ZModeOutlineFontList.Count > 0)
                {
                    Writer.WriteStartElement("TPCLOutlineFontList");
                    foreach (string str in Printer.ZMode.ZModeOutlineFontList)
                    {
                        Writer.WriteStartElement("Font");
                        Writer.WriteString(str);
                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                }

                // Write TPCL TrueType Font List

                if (Printer.ZMode.ZModeTrueTypeFontList.Count > 0)
                {
                    Writer.WriteStartElement("TPCLTrueTypeFontList");
                    foreach (string str in Printer.ZMode.ZModeTrueTypeFontList)
                    {
                        Writer.WriteStartElement("Font");
                        Writer.WriteString(str);
                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                }
                // Closes ZMode after the last font list.
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Its four attributes are written without null checks; the caller's gate guarantees that
        /// FontName is not null here. The column list may be empty, leaving ZModeFontList with
        /// attributes only.
        /// </summary>
        private void WriteZModeFontListElement(XmlTextWriter Writer, ZModeFontListElement FontList)
        {
            Writer.WriteStartElement("ZModeFontList");
            Writer.WriteAttributeString("FontName", FontList.FontName);
            Writer.WriteAttributeString("FontSize", FontList.FontSize);
            Writer.WriteAttributeString("FontStyle", FontList.FontStyle);
            Writer.WriteAttributeString("ColumnHeight", FontList.ColumnHeight);

            WriteColumnListElement(Writer, FontList.Column);

            Writer.WriteEndElement();
        }
        /// <summary>
        /// Writes FontConvertTable with one lower-case line element per entry, followed by the
        /// entry's Text. Each of the seventeen attributes is optional and written only when not
        /// null, and the attribute names match the property spellings exactly.
        /// </summary>
        private void WriteZModeFontConvertElement(XmlTextWriter Writer, List<ZModeFontConvertElement> ConvertList)
        {
            if (ConvertList.Count > 0)
            {
                Writer.WriteStartElement("FontConvertTable");
                foreach (ZModeFontConvertElement convert in ConvertList)
                {
                    Writer.WriteStartElement("line");
                    if (convert.ZPLFontCode != null)
                    {
                        Writer.WriteAttributeString("ZPLFontCode", convert.ZPLFontCode);
                    }
                    if (convert.ZPLFontName != null)
                    {
                        Writer.WriteAttributeString("ZPLFontName", convert.ZPLFontName);
                    }
                    if (convert.ZPLFontType != null)
                    {
                        Writer.WriteAttributeString("ZPLFontType", convert.ZPLFontType);
                    }
                    if (convert.MinimunWidth != null)
                    {
                        Writer.WriteAttributeString("MinimunWidth", convert.MinimunWidth);
                    }
                    if (convert.MinimumHeight != null)
                    {
                        Writer.WriteAttributeString("MinimumHeight", convert.MinimumHeight);
                    }
                    if (convert.TPCLFontCode != null)
                    {
                        Writer.WriteAttributeString("TPCLFontCode", convert.TPCLFontCode);
                    }
                    if (convert.TPCLFontType != null)
                    {
                        Writer.WriteAttributeString("TPCLFontType", convert.TPCLFontType);
                    }
                    if (convert.BMPAdjustWidth != null)
                    {
                        Writer.WriteAttributeString("BMPAdjustWidth", convert.BMPAdjustWidth);
                    }
                    if (convert.BMPCAPHeight != null)
                    {
                        Writer.WriteAttributeString("BMPCAPHeight", convert.BMPCAPHeight);
                    }
                    if (convert.BMPDescender != null)
                    {
                        Writer.WriteAttributeString("BMPDescender", convert.BMPDescender);
                    }
                    if (convert.TrueTypeCAPHeight != null)
                    {
                        Writer.WriteAttributeString("TrueTypeCAPHeight", convert.TrueTypeCAPHeight);
                    }
                    if (convert.TrueTypeDescender != null)
                    {
                        Writer.WriteAttributeString("TrueTypeDescender", convert.TrueTypeDescender);
                    }
                    if (convert.TrueTypeAdjustWidth != null)
                    {
                        Writer.WriteAttributeString("TrueTypeAdjustWidth", convert.TrueTypeAdjustWidth);
                    }
                    if (convert.TrueTypeAdjustHeight != null)
                    {
                        Writer.WriteAttributeString("TrueTypeAdjustHeight", convert.TrueTypeAdjustHeight);
                    }
                    if (convert.CharSpace != null)
                    {
                        Writer.WriteAttributeString("CharSpace", convert.CharSpace);
                    }
                    if (convert.TrueTypeCaraSpace != null)
                    {
                        Writer.WriteAttributeString("TrueTypeCaraSpace", convert.TrueTypeCaraSpace);
                    }
                    if (convert.Drive != null)
                    {
                        Writer.WriteAttributeString("Drive", convert.Drive);
                    }
                    Writer.WriteString(convert.Text);
                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// DMode, EMode and IMode each wrap their format file string in a FormatFile child and are
        /// left out when that string is null. An empty string still writes the section.
        /// </summary>
        private void WriteDModeElement(XmlTextWriter Writer)
        {
            if (Printer.DModeFormatFile != null)
            {
                Writer.WriteStartElement("DMode");
                Writer.WriteStartElement("FormatFile");
                Writer.WriteString(Printer.DModeFormatFile);
                Writer.WriteEndElement();
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Same layout as DMode, read from EModeFormatFile.
        /// </summary>
        private void WriteEModeElement(XmlTextWriter Writer)
        {
            if (Printer.EModeFormatFile != null)
            {
                Writer.WriteStartElement("EMode");
                Writer.WriteStartElement("FormatFile");
                Writer.WriteString(Printer.EModeFormatFile);
                Writer.WriteEndElement();
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Same layout as DMode, read from IModeFormatFile.
        /// </summary>
        private void WriteIModeElement(XmlTextWriter Writer)
        {
            if (Printer.IModeFormatFile != null)
            {
                Writer.WriteStartElement("IMode");
                Writer.WriteStartElement("FormatFile");
                Writer.WriteString(Printer.IModeFormatFile);
                Writer.WriteEndElement();
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Written only when SModeParam has entries. Each Parameter takes Command, type and Section
        /// as attributes and Title as its text; the attribute name is lower-case type while the
        /// property is Type.
        /// </summary>
        private void WriteSModeElement(XmlTextWriter Writer)
        {
            if (Printer.SMode.SModeParam.Count > 0)
            {
                Writer.WriteStartElement("SMode");
                foreach (SModeParamElement smp in Printer.SMode.SModeParam)
                {
                    Writer.WriteStartElement("Parameter");
                    Writer.WriteAttributeString("Command", smp.Command);
                    Writer.WriteAttributeString("type", smp.Type);
                    Writer.WriteAttributeString("Section", smp.Section);
                    Writer.WriteString(smp.Title);
                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes the authentication rows two levels deep, WLAN then AuthTable. Each Authentication
        /// element has all four Auth attributes and its text, and the two end calls close AuthTable
        /// and then WLAN.
        /// </summary>
        private void WriteWLANElement(XmlTextWriter Writer)
        {
            if (Printer.WLANAuthetication.Count > 0)
            {
                Writer.WriteStartElement("WLAN");
                Writer.WriteStartElement("AuthTable");
                foreach (AuthenticationElement authe in Printer.WLANAuthetication)
                {
                    Writer.WriteStartElement("Authentication");
                    Writer.WriteAttributeString("Auth1", authe.Auth1);
                    Writer.WriteAttributeString("Auth2", authe.Auth2);
                    Writer.WriteAttributeString("Auth3", authe.Auth3);
                    Writer.WriteAttributeString("Auth4", authe.Auth4);
                    Writer.WriteString(authe.Text);
                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
                Writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Written only when DataLogging has entries. CommandName and LengthOffset are always
        /// written. Length is omitted when null or empty, unlike most optional attributes in this
        /// class, which are dropped only for null.
        /// </summary>
        private void WriteDataLogElement(XmlTextWriter Writer)
        {
            if (Printer.DataLogging.Count > 0)
            {
                Writer.WriteStartElement("DataLogging");
                foreach (GetCommandElement cmd in Printer.DataLogging)
                {
                    Writer.WriteStartElement("GetCommand");
                    Writer.WriteAttributeString("CommandName", cmd.CommandName);
                    Writer.WriteAttributeString("LengthOffset", cmd.LengthOffset);
                    if ((cmd.Length != null) && (cmd.Length != ""))
                    {
                        Writer.WriteAttributeString("Length", cmd.Length);
                    }
                    Writer.WriteString(cmd.Text);
                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
            }
        }
    }
}
