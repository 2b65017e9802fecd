/*
 * Base window for add-ins that implements IRelease with do-nothing virtual members for subclasses
 * to override, plus XML persistence of a settings object. SaveAsXML and LoadFromXML both build
 * their path as get_root() plus inifile, and get_root creates the folder under the user's Personal
 * folder if it is missing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace mivoTro
{
	/// <summary>
	/// Base form class for add-ins
	/// </summary>
	public class protoRelease : System.Windows.Forms.Form, IRelease
	{
		protected string dll_folder = @"\b-ZENRELOR\addinXMLs";
		protected string inifile = "";

		protected static settings setting;
		protected class settings
		{
			public settings()
			{
			}
		}

		#region member
		protected System.ComponentModel.IContainer components = null;
		#endregion

		#region getter/setter
		/// <summary>
		/// The base version does nothing and reports false; an add-in overrides it to run its
		/// operation.
		/// </summary>
		public virtual bool release(int sec)
		{
			return false;
		}

		protected static bool connected = false;

		public virtual bool connect { get; set; }

		public virtual bool setup()
		{
			return false;
		}

		public virtual void dispose()
		{

		}
		protected int filter_no = -1;

		public virtual int filter { get; set; }

		protected Point location = new Point(0, 0);

		public Point mylocation
		{
			get { return this.location; }
			set { this.location = value; }
		}
		#endregion

		#region XML
		/// <summary>
		/// send a obj for XML
		/// </summary>
		/// <param name="obj">send object</param>
		/// <param name="type">send type (typeof)</param>
		protected void SaveAsXML(Object obj, Type type)
		{
			// Errors are only shown in a message box, so the caller gets no signal that saving
			// failed.
			string path = get_root() + inifile;

			try
			{
				File.Delete(path);
				using (Stream s = new FileStream(path,
										FileMode.Create))
				{
					System.Xml.Serialization.XmlSerializer xser = new System.Xml.Serialization.XmlSerializer(type);
					xser.Serialize(s, obj);
				}
			}
			catch (Exception expt)
			{
				System.Windows.Forms.MessageBox.Show(expt.ToString());
			}

		}

		/// <summary>
		/// get a obj for XML
		/// </summary>
		/// <param name="type">get type (typeof)</param>
		/// <returns>get object</returns>
		protected object LoadFromXML(Type type)
		{
			object ret;
			string path = get_root() + inifile;

			try
			{
				using (Stream s = new FileStream(path,
									FileMode.Open))
				{
					System.Xml.Serialization.XmlSerializer xser =
						new System.Xml.Serialization.XmlSerializer(type);

					// The result must be cast to the type by the caller.
					ret = Convert.ChangeType(xser.Deserialize(s), type);
				}
			}
			catch
			{
				// Any failure, such as a missing file or bad XML, yields a fresh default object;
				// type must have a public parameterless constructor.
				ret = type.GetConstructor(new Type[0]).Invoke(new object[0]);
			}
			return ret;
		}
		#endregion

		#region XML file (save in "My Documents\dll_folder\*.xml)
		/// <summary>
		/// Get file path
		/// </summary>
		/// <returns>inputted file path</returns>
		/// <remarks> 
		/// Use for XML file load/save
		/// </remarks> 
		protected string get_root()
		{
			// Backslashes become the platform separator, so "\b-ZENRELOR\addinXMLs" becomes
			// "/b-ZENRELOR/addinXMLs" where the separator is '/'.
			string mydocpath = (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + dll_folder).Replace('\\', Path.DirectorySeparatorChar);

			//folder check
			DirectoryInfo info = new DirectoryInfo(mydocpath);
			if (!info.Exists) info.Create();

			// The trailing separator lets inifile be appended directly.
			return mydocpath + Path.DirectorySeparatorChar;
		}
		#endregion

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// protoRelease
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(116, 10);
			this.ControlBox = false;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "protoRelease";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.ResumeLayout(false);

		}

	}
}
