/*
 * Wraps native file-node attributes and a native serializer in disposable managed classes.
 * Attribute keeps the native attribute pointer as a boxed IntPtr. SetAttributePtr must store it
 * before IsType or either line-number method runs, because unboxing a null object throws. File
 * owns an ls.ObjectVisitor pointer, reads the file name from it, and frees it when disposed.
 */
using System;
using System.Runtime.InteropServices;

namespace ElmeLio
{
	public class Attribute : IAttribute, IDisposable
	{
		public Attribute()
		{
			m_WrappedAttributePtr = null;
		}
		
		private void dTor()
		{
			// Only drops the references and frees nothing native, so the attribute and file node
			// stay owned by whoever supplied them.
			m_WrappedAttributePtr = null;
			m_WrappedFileNodePtr = null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsType(int value)
		{
			unsafe
			{
				ls.FileNodeAttr* pAttr = (ls.FileNodeAttr*) ((IntPtr) m_WrappedAttributePtr).ToPointer();
				void* pName = ls.FileNode.GetAttrName(pAttr);
				bool bRet = false;
				// An attribute without a name reports false for every type, without reading its
				// type.
				if ((IntPtr) pName != IntPtr.Zero)
				{
					bRet = value == ls.FileNode.GetAttrType(pAttr);
				}
				return bRet;
			}
		}

		public virtual int GetLineNumber()
		{
			unsafe
			{
				ls.FileNodeAttr* pAttr = (ls.FileNodeAttr*) ((IntPtr) m_WrappedAttributePtr).ToPointer();
				if (pAttr != null)
				{
					return ls.FileNode.GetLineNumber(pAttr);
				}
				else
				{
					// Reached when the stored IntPtr is zero.
					return -1;
				}
			}
		}

		public virtual void SetLineNumber(int lineNumber)
		{
			unsafe
			{
				ls.FileNodeAttr* pAttr = (ls.FileNodeAttr*) ((IntPtr) m_WrappedAttributePtr).ToPointer();
				if (pAttr != null)
				{
					ls.FileNode.SetLineNumber(pAttr, lineNumber);
				}
			}
		}
		
		public void SetAttributePtr(object attributePtr)
		{
			m_WrappedAttributePtr = attributePtr;
		}

		public object GetAttributePtr()
		{
			return m_WrappedAttributePtr;
		}
		
		public void SetFileNodePtr(object fileNodePtr)
		{
			m_WrappedFileNodePtr = fileNodePtr;
		}

		public object GetFileNodePtr()
		{
			return m_WrappedFileNodePtr;
		}
		
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				dTor();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	
		private object m_WrappedAttributePtr;
		private object m_WrappedFileNodePtr;
	}
	
	public class File : IFile, IDisposable
	{
		public unsafe File()
		{
			m_Serializer = null;
			m_NameCounter = 0;
			m_Dirty = false;
			
			// Runs the native static setup each time a File is constructed.
			ls.File.StaticConstructor();
		}
		
		private void dTor()
		{
		}
		
		public virtual string FileName
		{
			get
			{
				unsafe
				{
					if (m_Serializer != null)
					{
						// Copies GetLength characters from the native buffer into a new managed
						// string. Returns null until a serializer pointer exists.
						return new string(ls.String.GetBuffer(ls.ObjectVisitor.GetFileName(ls.File.GetFile(m_Serializer))), 0, (int) ls.String.GetLength(ls.ObjectVisitor.GetFileName(ls.File.GetFile(m_Serializer))));
					}
					else
					{
						return null;
					}
				}
			}
		}
		
		public virtual bool IsDirty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_Dirty;
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_Dirty = value;
			}
		}
		
		private unsafe void ClearMembers()
		{
			if (m_Serializer != null)
			{
				// Runs the native destructor before the pointer is nulled, so a second call skips
				// it.
				ls.File.dtor(m_Serializer, 1u);
			}
			
			m_Serializer = null;
			m_Dirty = false;
			m_NameCounter = 0;
		}
		
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ClearMembers();
			}
			else
			{
				// When disposing is false, only the empty dTor runs, so the serializer is not
				// freed.
				dTor();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
				    
		private unsafe ls.ObjectVisitor* m_Serializer;
		private ulong m_NameCounter;
		private bool m_Dirty;
	}
}
