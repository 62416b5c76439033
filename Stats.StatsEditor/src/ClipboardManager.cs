/*
 * Moves stat objects between the editor and the Windows clipboard, carrying each copy in two forms
 * at once: an XML document under a private format name and a tab-separated text table for
 * spreadsheets. Copy fills a temporary Stats container with the chosen items, saves it as XML and
 * compiles it to text, then puts both on one data object. Reading back goes through
 * ClipboardStats, which rebuilds a new container from that XML on every access, so IsEmpty,
 * StatsObjects and StatObjectDefinition each parse the clipboard again. GetExcelStatObjects
 * instead reads plain text row by row, matching each cell to a field by position. Errors caught
 * inside the try blocks are posted to the tool's message service rather than rethrown.
 */
using System.Text;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;
using Stats.StatsDataModel.Stats.Types.Enumeration;
using System.IO;
using System.Windows;
using BelraLor.Helpers;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using AlnoTix;
using EoCPlugin;
using Stats.Stats2ExcelCompiler;

namespace Stats.StatsEditor
{
	/// <summary>
	/// Shared through Instance, which creates the object on first access; it keeps no clipboard
	/// data itself, since every read goes back to the system clipboard.
	/// </summary>
	public sealed class ClipboardManager
	{
		/// <summary>
		/// Format name that Copy writes the XML under and that ClipboardStats looks for when
		/// reading.
		/// </summary>
		public const string StatsEditorDataFormat = "StatsEditorDataFormat";

		private static ClipboardManager instance;

		public static ClipboardManager Instance
		{
			get
			{
				return instance ?? (instance = new ClipboardManager());
			}
		}

		/// <summary>
		/// Parses the whole clipboard payload just to count items, so it is also true when the
		/// private format is absent or its text is empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return ClipboardStats.Container.Items.Count.Equals(0);
			}
		}

		/// <summary>
		/// Returns an empty container when the clipboard lacks the private format, so callers need
		/// no null check.
		/// </summary>
		private Stats.StatsDataModel.Stats.Stats ClipboardStats
		{
			get
			{
				Stats.StatsDataModel.Stats.Stats stats = new Stats.StatsDataModel.Stats.Stats(null)
				{
					ShouldCreateEmptyStatOnLoad = false
				};
				IDataObject dataObject = Clipboard.GetDataObject();
				if (dataObject != null && dataObject.GetDataPresent(ClipboardManager.StatsEditorDataFormat))
				{
					string text = (string)dataObject.GetData(ClipboardManager.StatsEditorDataFormat);
					if (!string.IsNullOrEmpty(text))
					{
						// The XML parse sits outside the try, so malformed text throws to the
						// caller instead of being posted as a message.
						XDocument xDocument = XDocument.Load(new StringReader(text));
						try
						{
							stats.Load(xDocument.Element(Stats.StatsDataModel.Stats.Stats.Tag));
						}
						catch (Exception ex)
						{
							ToolFramework.Instance.MessageService.PostErrorMessage("StatsEditor: Exception occurred during paste operation: " + ex.Message);
						}
					}
				}
				return stats;
			}
		}

		/// <summary>
		/// True for any text on the clipboard; the text is not checked for tab-separated rows.
		/// </summary>
		public bool HasExcelStats
		{
			get
			{
				IDataObject dataObject = Clipboard.GetDataObject();
				return dataObject != null && dataObject.GetDataPresent(DataFormats.Text);
			}
		}

		/// <summary>
		/// Builds one stat object per clipboard line, with cell i feeding the i-th non-internal
		/// field in Index order. For example, with fields Name, Using, Damage, the row
		/// "Sword\t\t10" sets Name to Sword, skips the empty Using cell and parses 10 into Damage.
		/// </summary>
		public List<StatObject> GetExcelStatObjects(StatObjectDefinition statObjectDefinition)
		{
			Stats.StatsDataModel.Stats.Stats stats = new Stats.StatsDataModel.Stats.Stats(null)
			{
				ShouldCreateEmptyStatOnLoad = false,
				StatObjectDefinition = statObjectDefinition
			};
			IDataObject dataObject = Clipboard.GetDataObject();
			if (dataObject != null && dataObject.GetDataPresent(DataFormats.Text))
			{
				string text = (string)dataObject.GetData(DataFormats.Text);
				if (!string.IsNullOrEmpty(text))
				{
					TextReader textReader = new StringReader(text);
					try
					{
						string rowText = textReader.ReadLine();
						// Internal fields are excluded, so spreadsheet columns line up only with
						// the visible fields in Index order.
						List<StatObjectFieldDefinition> fieldDefinitions = (from item in statObjectDefinition.Container.Items.Values
																where !item.IsInternal
																orderby item.Index
																select item).ToList();
						// Index and VisibleIndex restart at 0 for each paste and follow row order.
						uint rowIndex = 0u;
						// An empty line ends the loop, so any rows after a blank line are ignored.
						while (!string.IsNullOrEmpty(rowText))
						{
							string[] cells = rowText.Split(new char[]
							{
								'\t'
							});
							StatObject statObject = statObjectDefinition.Create();
							statObject.Index = rowIndex++;
							statObject.VisibleIndex = statObject.Index;
							// Extra cells past the last field are dropped; fields with no cell
							// keep whatever Create gave them.
							for (int i = 0; i < Math.Min(cells.Length, fieldDefinitions.Count); i++)
							{
								string cellText = cells[i];
								// Empty cells are skipped, except an empty name cell when the
								// definition allows sub-stats, because that empty cell marks the
								// row as a sub-stat.
								if (!string.IsNullOrEmpty(cellText) || (statObjectDefinition.CanHaveSubStats && fieldDefinitions[i] is NameStatObjectFieldDefinition))
								{
									StatObjectField statObjectField;
									if (statObject.Container.Items.TryGetValue(fieldDefinitions[i].Name, out statObjectField))
									{
										// The marker value clears an inherited value instead of
										// being stored as text.
										if (statObjectField.HasInhertitableValues && cellText == StatObjectField.EmptyInheritedFieldValue)
										{
											statObjectField.IsInheritedValueCleared = true;
										}
										else
										{
											if (statObjectField is NameStatObjectField)
											{
												if (string.IsNullOrEmpty(cellText))
												{
													statObject.IsSubStat = true;
													// The parent is the added top-level object with the
													// highest Index, that is, the nearest earlier row
													// that is not itself a sub-stat.
													StatObject parentStat = (from item in stats.Container.NonEmptyStatObjects
																			  where !item.IsSubStat
																			  orderby item.Index
																			  select item).LastOrDefault<StatObject>();
													if (parentStat == null)
													{
														ToolFramework.Instance.MessageService.PostErrorMessage("Cannot find parent stat for entity with empty name cell");
													}
													else
													{
														// Names already given to this parent's sub-stats go
														// to the generator together with the prefix
														// parentName_substat_, so it can choose one that is
														// not taken.
														statObject.BaseClass = parentStat;
														((NameStatObjectField)statObjectField).StatObjectName = NextNameGeneratorHelper.CreateNextName((from subStat in stats.Container.Items.Values
																																						where subStat.IsSubStat && subStat.BaseClass == parentStat
																																						select subStat.Name).ToList<string>(), parentStat.Name + "_substat_");
													}
												}
												else
												{
													((NameStatObjectField)statObjectField).StatObjectName = AdjustValueToFieldLength(cellText, 100);
												}
											}
											else
											{
												// Base-class names are cut to the same 100-character
												// limit as stat names.
												if (statObjectField is BaseClassStatObjectField)
												{
													((BaseClassStatObjectField)statObjectField).BaseClassName = AdjustValueToFieldLength(cellText, 100);
												}
												else
												{
													if (statObjectField is RootTemplateStatObjectField)
													{
														Guid guid;
														// A value that does not parse as a GUID leaves the
														// field unset and posts an error; the row is still
														// kept.
														if (Guid.TryParse(cellText, out guid))
														{
															((RootTemplateStatObjectField)statObjectField).Id = new Guid?(guid);
														}
														else
														{
															ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("The cell content {0} cannot be interpret as GUID string", cellText));
														}
													}
													else
													{
														// Plain strings, translated strings and comments
														// share the 2048-character limit.
														if (statObjectField is StringStatObjectField)
														{
															((StringStatObjectField)statObjectField).Value = AdjustValueToFieldLength(cellText, 2048);
														}
														else
														{
															if (statObjectField is IntegerStatObjectField)
															{
																int intValue;
																// Parsing uses the current culture's number format.
																if (int.TryParse(cellText, out intValue))
																{
																	((IntegerStatObjectField)statObjectField).Value = new int?(intValue);
																}
																else
																{
																	ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("The cell content {0} cannot be interpret as integer value", cellText));
																}
															}
															else
															{
																if (statObjectField is FloatStatObjectField)
																{
																	double floatValue;
																	// Parsing uses the current culture, so the decimal
																	// separator depends on the user's locale.
																	if (double.TryParse(cellText, out floatValue))
																	{
																		((FloatStatObjectField)statObjectField).Value = new double?(floatValue);
																	}
																	else
																	{
																		ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("The cell content {0} cannot be interpret as float value", cellText));
																	}
																}
																else
																{
																	if (statObjectField is TranslatedStringStatObjectField)
																	{
																		((TranslatedStringStatObjectField)statObjectField).Value = AdjustValueToFieldLength(cellText, 2048);
																	}
																	else
																	{
																		if (statObjectField is EnumerationStatObjectField)
																		{
																			EnumerationStatObjectField enumerationStatObjectField = (EnumerationStatObjectField)statObjectField;
																			EnumerationStatObjectFieldDefinition enumerationStatObjectFieldDefinition = (EnumerationStatObjectFieldDefinition)fieldDefinitions[i];
																			// Matching compares item values exactly, including
																			// case; the first match wins.
																			EnumerationItem enumerationItem = (from item in enumerationStatObjectFieldDefinition.Enumeration.Items.Items
																											   where item.Value == cellText
																											   select item).FirstOrDefault<EnumerationItem>();
																			if (enumerationItem != null)
																			{
																				enumerationStatObjectField.Value = enumerationItem;
																			}
																			else
																			{
																				ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("The cell content {0} cannot be interpret as enumeration item of {1} enum", cellText, enumerationStatObjectFieldDefinition.Enumeration.Name));
																			}
																		}
																		else
																		{
																			if (statObjectField is EnumerationListStatObjectField)
																			{
																				EnumerationListStatObjectField enumerationListStatObjectField = (EnumerationListStatObjectField)statObjectField;
																				// The field does its own list parsing; on failure
																				// the error names the enumeration from the field's
																				// definition.
																				if (!enumerationListStatObjectField.TryParse(cellText))
																				{
																					EnumerationListStatObjectFieldDefinition enumerationListStatObjectFieldDefinition = (EnumerationListStatObjectFieldDefinition)enumerationListStatObjectField.StatObjectFieldDefinition;
																					ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("The cell content {0} cannot be interpret as enumeration item list of {1} enum", cellText, enumerationListStatObjectFieldDefinition.Enumeration.Name));
																				}
																			}
																			else
																			{
																				if (statObjectField is StatReferenceStatObjectField)
																				{
																					// The name is stored only if a stats object with
																					// that name already exists, checked including base
																					// objects.
																					MStatsObject mStatsObject = MStatsManager.Instance.FindStatsObjectIncludingBase(cellText);
																					if (mStatsObject != null)
																					{
																						((StatReferenceStatObjectField)statObjectField).StatObjectName = cellText;
																					}
																					else
																					{
																						ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("The cell content {0} cannot be interpret as stat reference. Stat object with name '{1}' doesn't exist", cellText, cellText));
																					}
																				}
																				else
																				{
																					if (statObjectField is ColorStatObjectField)
																					{
																						// A leading '#' is added when missing, so "FF0000"
																						// becomes "#FF0000"; the stored value is the parsed
																						// Color's ToString, which gives "#FFFF0000".
																						string colorText = cellText.StartsWith("#") ? cellText : string.Format("#{0}", cellText);
																						try
																						{
																							((ColorStatObjectField)statObjectField).Value = System.Windows.Media.ColorConverter.ConvertFromString(colorText).ToString();
																							// These continue statements only move on to the next
																							// cell, since nothing else follows this branch in
																							// the loop body.
																							continue;
																						}
																						catch (Exception)
																						{
																							ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("The cell content {0} cannot be interpret as color.", cellText));
																							continue;
																						}
																					}
																					if (statObjectField is CommentStatObjectField)
																					{
																						((CommentStatObjectField)statObjectField).Value = AdjustValueToFieldLength(cellText, 2048);
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
							// A sub-stat row is kept only if its "Using" field has a base-class
							// name; the cast assumes that field exists and is a base-class field.
							if ((!statObjectDefinition.CanHaveSubStats || !statObject.IsSubStat || !string.IsNullOrEmpty(((BaseClassStatObjectField)statObject.Container.Items["Using"]).BaseClassName)))
							{
								// Objects are keyed by name in the paste container.
								stats.Container.Items.Add(statObject.Name, statObject);
								// Owner is set so the pasted object points at the container that
								// holds it.
								statObject.Owner = stats.Container;
							}
							rowText = textReader.ReadLine();
						}
					}
					catch (Exception ex)
					{
						ToolFramework.Instance.MessageService.PostErrorMessage("StatsEditor: Exception occurred during paste operation: " + ex.Message);
					}
					finally
					{
						if (textReader != null)
						{
							textReader.Dispose();
						}
					}
				}
			}
			// Returns an empty list when the clipboard holds no text.
			return stats.Container.Items.Values.ToList<StatObject>();
		}

		/// <summary>
		/// Each access parses the clipboard again and returns new objects.
		/// </summary>
		public List<StatObject> StatsObjects
		{
			get
			{
				return ClipboardStats.Container.Items.Values.ToList<StatObject>();
			}
		}

		/// <summary>
		/// The definition comes from the copied XML, which lets a caller see what kind of stats the
		/// clipboard holds before pasting.
		/// </summary>
		public StatObjectDefinition StatObjectDefinition
		{
			get
			{
				return ClipboardStats.StatObjectDefinition;
			}
		}

		/// <summary>
		/// Puts both forms on the clipboard at once, so a paste inside the editor can use the XML
		/// while a spreadsheet receives the text table.
		/// </summary>
		public void Copy(StatObjectDefinition definition, IEnumerable<StatObject> statItems)
		{
			StringBuilder xmlBuilder = new StringBuilder();
			TextWriter xmlWriter = new StringWriter(xmlBuilder);
			StringBuilder excelBuilder = new StringBuilder();
			TextWriter excelWriter = new StringWriter(excelBuilder);
			try
			{
				Stats.StatsDataModel.Stats.Stats stats = new Stats.StatsDataModel.Stats.Stats(null)
				{
					StatObjectDefinition = definition
				};
				statItems.ToList<StatObject>().ForEach(delegate(StatObject item)
				{
					// Items are keyed by name in the temporary container.
					stats.Container.Items.Add(item.Name, item);
				});
				stats.Save().Save(xmlWriter);
				// The user's CopyFieldNames setting is passed to the compiler that writes the
				// tab-separated text.
				new StatsToExcelCompiler(stats, SettingsManager.Instance.UserConfig.CopyFieldNames).Compile(excelWriter);
				string data = xmlBuilder.ToString();
				string text = excelBuilder.ToString();
				DataObject dataObject = new DataObject();
				dataObject.SetData(ClipboardManager.StatsEditorDataFormat, data);
				dataObject.SetData(DataFormats.Text, text);
				// The same text is stored under both text format names, so readers that ask for
				// either format get it.
				dataObject.SetData(DataFormats.StringFormat, text.Clone());
				// Passing true asks Windows to keep the data after the application exits.
				Clipboard.SetDataObject(dataObject, true);
			}
			catch (Exception ex)
			{
				ToolFramework.Instance.MessageService.PostWarningMessage(string.Format("StatsEditor: Exception occurred during paste operation: {0}", ex.Message));
			}
			finally
			{
				if (xmlWriter != null)
				{
					xmlWriter.Dispose();
				}
				if (excelWriter != null)
				{
					excelWriter.Dispose();
				}
			}
		}

		/// <summary>
		/// Writes each entry on its own line, ending with a line break, as plain text only; nothing
		/// is written under the private format.
		/// </summary>
		public void CopyColumn(List<string> columnItems)
		{
			try
			{
				StringBuilder stringBuilder = new StringBuilder();
				foreach (var item in columnItems)
				{
					stringBuilder.AppendLine(item);
				}

				Clipboard.SetText(stringBuilder.ToString());
			}
			catch (Exception ex)
			{
				ToolFramework.Instance.MessageService.PostWarningMessage(string.Format("StatsEditor: Exception occurred during column copy operation: {0}", ex.Message));
			}
		}

		/// <summary>
		/// Empties the whole system clipboard, including data placed there by other applications.
		/// </summary>
		public void Clear()
		{
			Clipboard.Clear();
		}

		/// <summary>
		/// Cuts a value longer than the limit down to its first fieldLength characters and posts a
		/// warning showing both the full and the shortened value. For example, a 105-character name
		/// with a limit of 100 keeps its first 100 characters.
		/// </summary>
		private string AdjustValueToFieldLength(string value, int fieldLength)
		{
			// Length counts UTF-16 code units, not visible characters.
			if (value.Length <= fieldLength)
			{
				return value;
			}
			else
			{
				string trimmedValue = value.Substring(0, fieldLength);
				ToolFramework.Instance.MessageService.PostWarningMessage(string.Format("Stats Editor: trying to paste value that exceeds max field size. Value trimmed while pasting. Original value: {0}; Trimmed value: {1}", value, trimmedValue));
				return trimmedValue;
			}
		}
	}
}
