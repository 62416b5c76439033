using System;
using EoCPlugin;
using l;
using GameObjects;
using net;
using System.Xml;
using System.Collections.Generic;

internal partial class Module1
{

    /// <summary>
    /// Frees a heap-allocated map entry by destroying its FixedString key at offset 4 and then
    /// deleting the entry itself; a null entry does nothing.
    /// </summary>
    internal static unsafe void FreeStringEntry(ProjectileMap* a, ProjectileMapEntry* pkItem)
    {
        var ptr = pkItem;
        if (pkItem != null)
        {
            // The key is released before delete, because once the entry is deleted its memory at
            // offset 4 may no longer be read.
            DestroyFixedString((FixedString*)((IntPtr)(void*)pkItem + 4));
            delete(ptr);
        }
    }

    /// <summary>
    /// Maps a key to a bucket by taking its FixedString hash modulo the bucket count held in the
    /// map's first 32-bit field; a hash of 1000 with 64 buckets gives 1000 % 64 = 40. The bucket
    /// count must be nonzero, since unsigned modulo by zero throws DivideByZeroException.
    /// </summary>
    internal static unsafe uint GetBucketIndex(EclProjectileMap* a, FixedString* kString)
    {
        return (uint)((uint)GetFixedStringHash(kString) % (uint)(*(int*)a));
    }

    /// <summary>
    /// Compares only the first 32-bit word of each FixedString, so two keys match when that stored
    /// word is identical; the characters themselves are never compared.
    /// </summary>
    internal static unsafe bool AreKeysEqual(EclProjectileMap* a, FixedString* kString1, FixedString* kString2)
    {
        return *(int*)kString1 == *(int*)kString2;
    }

    /// <summary>
    /// Fills an entry in place: the key is assigned into the FixedString at offset 4, and the
    /// projectile pointer is stored as a 32-bit value at offset 8.
    /// </summary>
    internal static unsafe void SetProjectileEntry(EclProjectileMap* a, EclProjectileMapEntry* pkItem, FixedString* kString, ecl.Projectile* val)
    {
        AssignFixedString((FixedString*)((IntPtr)(void*)pkItem + 4), kString);
        *(int*)((IntPtr)(void*)pkItem + 8) = (int)val;
    }

    internal static unsafe void ResetProjectileEntry(EclProjectileMap* a, EclProjectileMapEntry* pkItem)
    {
	}

    /// <summary>
    /// Returns the first entry of the entry list stored at offset 8 inside the map.
    /// </summary>
    internal static unsafe EclProjectileMapEntry* GetProjectileEntryList(EclProjectileMap* a)
    {
        return GetFirstProjectileEntry((ProjectileEntryList*)((IntPtr)(void*)a + 8));
    }

    /// <summary>
    /// Same release order as FreeStringEntry for the client-side entry type: destroy the key at
    /// offset 4, then delete; null is ignored.
    /// </summary>
    internal static unsafe void FreeProjectileEntry(EclProjectileMap* a, EclProjectileMapEntry* pkItem)
    {
        var ptr = pkItem;
        if (pkItem != null)
        {
            DestroyFixedString((FixedString*)((IntPtr)(void*)pkItem + 4));
            delete(ptr);
        }
    }

    /// <summary>
    /// The bucket list argument is never read; only the item is released, key first and then the
    /// entry.
    /// </summary>
    internal static unsafe void FreeStringEntryInList(ProjectileBucketList* a, ProjectileMapEntry* item)
    {
        var ptr = item;
        if (item != null)
        {
            DestroyFixedString((FixedString*)((IntPtr)(void*)item + 4));
            delete(ptr);
        }
    }

    /// <summary>
    /// Same as FreeStringEntryInList for client-side entries; the list pointer is not read, and a
    /// null item does nothing.
    /// </summary>
    internal static unsafe void FreeProjectileEntryInList(ProjectileEntryList* a, EclProjectileMapEntry* item)
    {
        var ptr = item;
        if (item != null)
        {
            DestroyFixedString((FixedString*)((IntPtr)(void*)item + 4));
            delete(ptr);
        }
    }

    /// <summary>
    /// Destructor-style release that always destroys the key at offset 4 and deletes the entry only
    /// when bit 0 of b is set. With b = 1 the memory is freed, and with b = 0 it stays allocated.
    /// The pointer is returned in both cases, and after a delete it must not be dereferenced.
    /// </summary>
    internal static unsafe void* DestroyStringEntry(ProjectileMapEntry* a, uint b)
    {
        DestroyFixedString((FixedString*)((IntPtr)(void*)a + 4));
        if ((b & 1) != 0u)
        {
            delete(a);
        }
        return (void*)a;
    }

    /// <summary>
    /// Same flag rule for the client-side entry: b = 3 also deletes because bit 0 is set, while b =
    /// 2 only destroys the key.
    /// </summary>
    internal static unsafe void* DestroyProjectileEntry(EclProjectileMapEntry* a, uint b)
    {
        DestroyFixedString((FixedString*)((IntPtr)(void*)a + 4));
        if ((b & 1u) != 0u)
        {
            delete(a);
        }
        return (void*)a;
    }

    /// <summary>
    /// Destroys only the key and leaves the entry memory itself allocated.
    /// </summary>
    internal static unsafe void CleanUpStringEntry(ProjectileMapEntry* a)
    {
        DestroyFixedString((FixedString*)((IntPtr)(void*)a + 4));
    }

    internal static unsafe void CleanUpProjectileEntry(EclProjectileMapEntry* a)
    {
        DestroyFixedString((FixedString*)((IntPtr)(void*)a + 4));
    }

    internal static unsafe void ClearEsvProjectileRef(esv.Projectile** a)
    {
    }

    internal static unsafe void ClearEclProjectileRef(ecl.Projectile** a)
    {
    }

    internal static unsafe void RaiseUgcStringEvent(UGCEventListener* a, sbyte* b, bool c)
    {
    }

    internal static unsafe void RaiseUgcFileEvent(UGCEventListener* a, UGCFile* b, bool c)
    {
    }

    internal static unsafe void RaiseUgcItemEvent(UGCEventListener* a, UgcItemHandle* b, bool c)
    {
    }

    internal static unsafe void RaiseUgcIdEvent(UGCEventListener* a, ulong b, bool c)
    {
    }

    internal static unsafe void RaiseUgcProgressEvent(UGCEventListener* a, float b)
    {
    }

    /// <summary>
    /// Reads the UGC manager pointer from the 32-bit field at offset 28 of the community manager,
    /// so a must point to a valid manager.
    /// </summary>
    internal static unsafe CommunityUGCManager* GetCommunityUgcManager(CommunityManager* a)
    {
        return (CommunityUGCManager*)(*(int*)((IntPtr)a + 28));
    }

    /// <summary>
    /// Returns the CommunityManagerInstance pointer held by the class, which is the input the two
    /// field accessors around it expect.
    /// </summary>
    internal static unsafe CommunityManager* GetCommunityManager()
    {
        return CommunityManagerInstance;
    }

    /// <summary>
    /// Reads the API manager pointer from the 32-bit field at offset 8.
    /// </summary>
    internal static unsafe CommunityAPIManager* GetCommunityApiManager(CommunityManager* a)
    {
        return (CommunityAPIManager*)(*(int*)((IntPtr)a + 8));
    }

    /// <summary>
    /// A plain cast with no range check, so any integer passes through, including values that match
    /// no named EUGCVisibility member.
    /// </summary>
    internal static EUGCVisibility ToUgcVisibility(int parOriginalVal)
    {
        return (EUGCVisibility)parOriginalVal;
    }

    /// <summary>
    /// Returns the element count from offset 8, not the allocated capacity at offset 4.
    /// </summary>
    internal static unsafe uint GetUgcFileCount(UgcFileList* a)
    {
        return (uint)(*(int*)((IntPtr)a + 8));
    }

    /// <summary>
    /// The element address is the buffer pointer at offset 0 plus uiIndex times the 544-byte
    /// stride, so index 3 gives base + 1632. Nothing checks the index against the count, so callers
    /// must keep uiIndex below GetUgcFileCount.
    /// </summary>
    internal static unsafe UGCFile* GetUgcFileAt(UgcFileList* a, uint uiIndex)
    {
        return (UGCFile*)((int)(uiIndex * 544u) + *(int*)a);
    }

    /// <summary>
    /// Sets up an empty list with capacity uiInitialSize and count 0. A size of zero allocates
    /// nothing and leaves the buffer pointer null. The list pointer is returned so the call can be
    /// chained.
    /// </summary>
    internal static unsafe UgcFileList* InitUgcFileList(UgcFileList* a, uint uiInitialSize)
    {
        if (uiInitialSize > 0u)
        {
            uint val = 0u;
            // 7895160 * 544 = 4294967040 is the largest multiple of 544 that fits in 32 bits, so
            // any larger size would wrap and uint.MaxValue bytes are requested instead; for
            // example, 10 elements request 5440 bytes.
            if (uiInitialSize <= 7895160u)
            {
                val = uiInitialSize * 544u;
            }
            else
            {
                val = uint.MaxValue;
            }
            *(int*)(void*)a = (int)AllocateFromHeap(val, GetDefaultHeap());
        }
        else
        {
            *(int*)(void*)a = 0;
        }
        *(int*)((IntPtr)(void*)a + 4) = (int)uiInitialSize;
        *(int*)((IntPtr)(void*)a + 8) = 0;
        return a;
    }

    /// <summary>
    /// Frees the element buffer and clears the pointer so the list no longer refers to released
    /// memory; the capacity and count at offsets 4 and 8 keep their old values.
    /// </summary>
    internal static unsafe void DisposeUgcFileList(UgcFileList* a)
    {
        Free((void*)(*(int*)(void*)a));
        *(int*)(void*)a = 0;
    }

    /// <summary>
    /// Applies the same overflow clamp as InitUgcFileList but returns the raw buffer with no list
    /// header; for example, 2 elements request 1088 bytes.
    /// </summary>
    internal static unsafe UGCFile* AllocateUgcFileArray(uint uiNumElements)
    {
        uint val = 0u;
        if (uiNumElements <= 7895160u)
        {
            val = uiNumElements * 544u;
        }
        else
        {
            val = uint.MaxValue;
        }
        return (UGCFile*)AllocateFromHeap(val, GetDefaultHeap());
    }

    internal static unsafe void FreeUgcFileArray(UGCFile* pArray)
    {
        Free(pArray);
    }

    /// <summary>
    /// Reallocates the wide-string buffer to uiNewSize slots and does nothing when uiNewSize
    /// already equals the capacity at offset 4. Otherwise it allocates a new array and
    /// copy-constructs the count of existing strings into it. It then deletes the old array and
    /// stores the new pointer and capacity. The count at offset 8 is left unchanged.
    /// </summary>
    internal static unsafe void ResizeWideStringList(WideStringList* a, uint uiNewSize)
    {
        if (uiNewSize != *(uint*)((IntPtr)a + 4))
        {
            STDWString* ptr;
            if (uiNewSize > 0u)
            {
                ptr = AllocateWideStringArray(uiNewSize);
                uint num = 0u;
                // The guard plus do-while runs once per stored string and skips copying entirely
                // when the count is zero.
                if (num < (uint)(*(int*)((IntPtr)(void*)a + 8)))
                {
                    int num2 = 0;
                    do
                    {
                        // num2 advances by the 28-byte element stride in both the new and the old
                        // array, so with a count of 3 the copies use offsets 0, 28 and 56.
                        CopyConstructWideString((STDWString*)((IntPtr)ptr + num2), (STDWString*)(num2 + *(int*)((void*)a)));
                        num++;
                        num2 += 28;
                    }
                    while (num < (uint)(*(int*)((IntPtr)a + 8)));
                }
            }
            else
            {
                // A new size of zero leaves the list without a buffer, and the old array is still
                // deleted below.
                ptr = null;
            }
            // The old array is deleted only after every copy has been made, because the copies
            // read from it.
            var ptr2 = (STDWString*)(*(int*)((void*)a));
            if (ptr2 != null)
            {
                DeleteWideStringArray(ptr2, 3u);
            }
            *(int*)((void*)a) = (int)ptr;
            *(int*)((IntPtr)a + 4) = (int)uiNewSize;
        }
    }

    /// <summary>
    /// Appends a copy of element and returns its index. When the count equals the capacity, the
    /// buffer first grows: a nonzero capacity doubles and an empty one becomes 1, so capacities run
    /// 0, 1, 2, 4, 8. For example, capacity 4 with count 4 grows to 8, the string is copied to
    /// offset 4 * 28 = 112, the count becomes 5 and 4 is returned.
    /// </summary>
    internal static unsafe uint AddWideString(WideStringList* a, STDWString* element)
    {
        uint num = *(uint*)((IntPtr)a + 4);
        if (*(int*)((IntPtr)(void*)a + 8) == (int)num)
        {
            uint num2;
            if (num > 0u)
            {
                num2 = num << 1;
            }
            else
            {
                num2 = 1u;
            }
            ResizeWideStringList(a, num2);
        }
        uint num3 = (uint)(*(int*)((IntPtr)(void*)a + 8));
        CopyConstructWideString((STDWString*)((int)(num3 * 28u) + *(int*)(void*)a), element);
        (*(int*)((IntPtr)(void*)a + 8))++;
        return num3;
    }

    /// <summary>
    /// Uses the same header as the UGC list: buffer at 0, capacity at 4 and count at 8, starting at
    /// 0. A zero capacity leaves the buffer null until the first AddWideString grows it.
    /// </summary>
    internal static unsafe WideStringList* InitWideStringList(WideStringList* a, uint uiInitialSize)
    {
        if (uiInitialSize > 0u)
        {
            *(int*)((void*)a) = (int)AllocateWideStringArray(uiInitialSize);
        }
        else
        {
            *(int*)((void*)a) = 0;
        }
        *(int*)((IntPtr)(void*)a + 4) = (int)uiInitialSize;
        *(int*)((IntPtr)(void*)a + 8) = 0;
        return a;
    }

    /// <summary>
    /// Null does nothing; otherwise the array is deleted with the same flag value that
    /// ResizeWideStringList and DisposeWideStringList pass.
    /// </summary>
    internal static unsafe void FreeWideStringArray(STDWString* pArray)
    {
        if (pArray != null)
        {
            DeleteWideStringArray(pArray, 3u);
        }
    }

    /// <summary>
    /// Deletes the buffer if one exists and clears the pointer; the capacity and count fields are
    /// not reset.
    /// </summary>
    internal static unsafe void DisposeWideStringList(WideStringList* a)
    {
        var ptr = (STDWString*)(*(int*)((void*)a));
        if (ptr != null)
        {
            DeleteWideStringArray(ptr, 3u);
        }
        *(int*)((void*)a) = 0;
    }

    /// <summary>
    /// Gets the named attribute from the xml node.
    /// </summary>
    /// <param name="node">Node to check.</param>
    /// <param name="name">Name of the attribute.</param>
    /// <returns>String containing the value of the attribute. Returns null if the attribute was not found.</returns>
    internal static string GetAttributeValue(XmlNode node, string name)
    {
        // Scans the attributes in document order and returns the first whose qualified name equals
        // name under case-sensitive comparison. A null name matches no attribute, so the result is
        // null, which FindNode relies on for name-only searches.
        foreach (XmlAttribute id in node.Attributes)
        {
            if (id.Name == name)
            {
                return id.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds an xml node in an xml node list.
    /// </summary>
    /// <param name="list">Xml Node List</param>
    /// <param name="name">Name of the node</param>
    /// <param name="attribName">Attribute name</param>
    /// <param name="attribValue">Attribute value</param>
    /// <param name="recursive">Should the children be propagated.</param>
    /// <returns>The xml node if found. Returns null on failure.</returns>
    internal static XmlNode FindNodeInList(XmlNodeList list, string name, string attribName, string attribValue, bool recursive)
    {
        // Tries each node of the list in order and returns the first hit. With recursive set, the
        // search is depth-first, so a match deep under an earlier sibling wins over a later
        // sibling.
        foreach (XmlNode list2 in list)
        {
            var node = FindNode(list2, name, attribName, attribValue, recursive);
            if (node != null)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Find a node in a xml node.
    /// </summary>
    /// <param name="node">Root node</param>
    /// <param name="nodeName">Node to search for</param>
    /// <param name="attribName">Attribute name</param>
    /// <param name="attribValue">Attribute value</param>
    /// <param name="recursive">Should it check child nodes.</param>
    /// <returns>Node if found. Returns null on failure.</returns>
    internal static XmlNode FindNode(XmlNode node, string nodeName, string attribName, string attribValue, bool recursive)
    {
        // The node itself is tested before its children. When attribName and attribValue are both
        // null, GetAttributeValue returns null and null == null holds, so only the element name
        // decides. Because of the &&, attributes are read only on nodes whose name already
        // matches.
        if (node.Name == nodeName && GetAttributeValue(node, attribName) == attribValue)
        {
            return node;
        }
        // Without recursive, only the node itself is checked; callers that want direct children
        // pass the child list to FindNodeInList with recursive false instead.
        if (recursive)
        {
            var node2 = FindNodeInList(node.ChildNodes, nodeName, attribName, attribValue, recursive);
            if (node2 != null)
            {
                return node2;
            }
        }
        return null;
    }

    /// <summary>
    /// Find a node in a xml node list.
    /// </summary>
    /// <param name="list">Xml Node List</param>
    /// <param name="name">Name of node</param>
    /// <param name="recursive">Sould it check child nodes.</param>
    /// <returns>Node if found. Returns null in failure.</returns>
    internal static XmlNode FindNodeByName(XmlNodeList list, string name, bool recursive)
    {
        // Passing null for both the attribute name and value makes FindNode match on the element
        // name alone.
        return FindNodeInList(list, name, null, null, recursive);
    }

    /// <summary>
    /// Find a node in a node.
    /// </summary>
    /// <param name="startNode">Node to search.</param>
    /// <param name="name">Name to search for.</param>
    /// <param name="recursive">Should it check child nodes.</param>
    /// <returns>Node if found. Returns null on failure</returns>
    internal static XmlNode FindNodeByName(XmlNode startNode, string name, bool recursive)
    {
        return FindNode(startNode, name, null, null, recursive);
    }

    /// <summary>
    /// Returns the popped node without reading currentNode, so callers must assign the result to
    /// step back up; an empty stack throws InvalidOperationException.
    /// </summary>
    internal static XmlNode PopNode(Stack<XmlNode> stack, XmlNode currentNode)
    {
        return stack.Pop();
    }

    /// <summary>
    /// The push comes before the replacement, so a later pop restores the node that was current on
    /// entry.
    /// </summary>
    internal static void PushAndSetNode(XmlNode newNode, Stack<XmlNode> stack, ref XmlNode currentNode)
    {
        stack.Push(currentNode);
        currentNode = newNode;
    }

    /// <summary>
    /// Uses Duplicate(copy), append, and store old.
    /// </summary>
    internal static void PushOrAppendChildNode(XmlDocument file, Stack<XmlNode> stack, XmlNode node, ref XmlNode currentNode)
    {
        // Ensures currentNode has a direct child with node's name, reusing an existing one or
        // appending a deep copy made by Clone. In both cases currentNode is pushed and the child
        // becomes current, so every call needs one pop to return.
        string name = node.Name;
        // The search is by name only and over direct children only, so an existing child is kept
        // as it is even when its content differs from node.
        var node2 = FindNodeInList(currentNode.ChildNodes, name, null, null, false);
        if (node2 == null)
        {
            stack.Push(currentNode);
            var node3 = node.Clone();
            currentNode.AppendChild(node3);
            currentNode = node3;
            return;
        }
        stack.Push(currentNode);
        currentNode = node2;
    }

    /// <summary>
    /// Create Xml Node for Wwise -- AUDIO.
    /// </summary>
    /// <param name="file">Xml File Resource</param>
    /// <param name="stack">Xml Stack to add the old node.</param>
    /// <param name="name">Element Type Name</param>
    /// <param name="currentNode">Node to add new node to.</param>
    /// <param name="attribID">Attribute to search for.</param>
    /// <param name="attribIDValue">Attribute value to search for.</param>
    /// <param name="insertBehaviour">How are we inserting the node.</param>
    /// <param name="insertContextNode">Node to use in insertBehaviour.</param>
    internal static bool EnterOrCreateElement(XmlDocument file, Stack<XmlNode> stack, string name, ref XmlNode currentNode, string attribID, string attribIDValue, EInsertBehaviour insertBehaviour, string insertContextNode)
    {
        // Looks only at direct children for an element with the given name and attribute value.
        // When one is found, it is entered and false is returned. Otherwise a new empty element is
        // created, placed according to insertBehaviour, entered, and true is returned, which tells
        // callers to add the identifying attributes the new element lacks.
        var node = FindNodeInList(currentNode.ChildNodes, name, attribID, attribIDValue, false);
        if (node == null)
        {
            // The push happens on both the create and the reuse path, so each call needs exactly
            // one pop to return.
            stack.Push(currentNode);
            var node2 = file.CreateNode(XmlNodeType.Element, name, "");
            switch (insertBehaviour)
            {
                case EInsertBehaviour.EInsertBehaviour_AppendAfterContext:
                    if (insertContextNode != null)
                    {
                        // When no child is named insertContextNode, the search returns null, and
                        // InsertAfter with a null reference node puts the new element first.
                        var node8 = FindNodeInList(currentNode.ChildNodes, insertContextNode, null, null, false);
                        currentNode.InsertAfter(node2, node8);
                    }
                    else
                    {
                        currentNode.AppendChild(node2);
                    }
                    break;
                case EInsertBehaviour.EInsertBehaviour_AppendPriorContext:
                    if (insertContextNode != null)
                    {
                        // InsertBefore with a null reference node appends at the end, so a missing
                        // context child gives the same result as Append.
                        var node7 = FindNodeInList(currentNode.ChildNodes, insertContextNode, null, null, false);
                        currentNode.InsertBefore(node2, node7);
                    }
                    else
                    {
                        currentNode.AppendChild(node2);
                    }
                    break;
                case EInsertBehaviour.EInsertBehaviour_Prepend:
                    // With zero or one existing child the element is appended; it is placed before
                    // the first child only when at least two children exist.
                    if (currentNode.ChildNodes.Count > 1)
                    {
                        currentNode.InsertBefore(node2, currentNode.ChildNodes[0]);
                    }
                    else
                    {
                        currentNode.AppendChild(node2);
                    }
                    break;
                case EInsertBehaviour.EInsertBehaviour_Append:
                    currentNode.AppendChild(node2);
                    break;
            }
            currentNode = node2;
            return true;
        }
        stack.Push(currentNode);
        currentNode = node;
        return false;
    }

    /// <summary>
    /// Forwards with no context node, so AppendAfterContext and AppendPriorContext both fall back
    /// to appending.
    /// </summary>
    internal static bool EnterOrCreateElement(XmlDocument file, Stack<XmlNode> stack, string name, ref XmlNode currentNode, string attribID, string attribIDValue, EInsertBehaviour insertBehaviour)
    {
        return EnterOrCreateElement(file, stack, name, ref currentNode, attribID, attribIDValue, insertBehaviour, null);
    }

    /// <summary>
    /// The same find-or-create as the eight-argument overload, except that a new element is always
    /// appended after currentNode's existing children.
    /// </summary>
    internal static bool EnterOrCreateElement(XmlDocument file, Stack<XmlNode> stack, string name, ref XmlNode currentNode, string attribID, string attribIDValue)
    {
        var node = FindNodeInList(currentNode.ChildNodes, name, attribID, attribIDValue, false);
        byte result;
        if (node == null)
        {
            stack.Push(currentNode);
            var node2 = file.CreateNode(XmlNodeType.Element, name, "");
            currentNode.AppendChild(node2);
            currentNode = node2;
            result = 1;
        }
        else
        {
            stack.Push(currentNode);
            currentNode = node;
            result = 0;
        }
        return result != 0;
    }

    /// <summary>
    /// Create Xml Node Folder
    /// </summary>
    /// <param name="file">Xml File Resource</param>
    /// <param name="stack">Xml Stack to add final node to.</param>
    /// <param name="currentNode">Node to add new node to.</param>
    /// <param name="name">Name of folder to add.</param>
    internal static void EnterFolderElement(XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode, string name)
    {
        // The Folder is matched by its Name attribute, and its Name, a generated ID and a ShortID
        // are added only when it is created, so an existing folder keeps its IDs.
        if (EnterOrCreateElement(file, stack, "Folder", ref currentNode, "Name", name))
        {
            var xmlAttribute = file.CreateAttribute("Name");
            xmlAttribute.Value = name;
            currentNode.Attributes.Append(xmlAttribute);
            var xmlAttribute2 = file.CreateAttribute("ID");
            xmlAttribute2.Value = DialogWwiseFileGenerator.GenerateID();
            currentNode.Attributes.Append(xmlAttribute2);
            var xmlAttribute3 = file.CreateAttribute("ShortID");
            xmlAttribute3.Value = DialogWwiseFileGenerator.GenerateShortID();
            currentNode.Attributes.Append(xmlAttribute3);
        }
        // Ends inside the folder's ChildrenList with two entries pushed, which ExitFolder pops.
        EnterOrCreateElement(file, stack, "ChildrenList", ref currentNode, null, null);
    }

    /// <summary>
    /// Pairs with EnterFolderElement: the first pop returns to the Folder, and the second to the
    /// node that was current before the folder was entered.
    /// </summary>
    internal static void ExitFolder(XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode)
    {
        // remove our node
        currentNode = stack.Pop();
        // and pop parent.
        currentNode = stack.Pop();
    }

    /// <summary>
    /// Create Actor Mixer for nodes.
    /// </summary>
    /// <param name="desc">Write File Description</param>
    /// <param name="file">Xml File Data</param>
    /// <param name="stack">Xml Node Stack</param>
    /// <param name="currentNode">Current Node to add data to.</param>
    /// <param name="name">Node Name (Shows up in Wwise)</param>
    /// <param name="audioMixerID">Audio Mixer ID</param>
    internal static void WriteActorMixer(WwiseFileDesc desc, XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode, string name, string audioMixerID)
    {
        // The mixer is matched by Name. On creation its ID is the caller's audioMixerID and its
        // ShortID is generated.
        if (EnterOrCreateElement(file, stack, "ActorMixer", ref currentNode, "Name", name))
        {
            var xmlAttribute = file.CreateAttribute("Name");
            xmlAttribute.Value = name;
            currentNode.Attributes.Append(xmlAttribute);
            var xmlAttribute2 = file.CreateAttribute("ID");
            xmlAttribute2.Value = audioMixerID;
            currentNode.Attributes.Append(xmlAttribute2);
            var xmlAttribute3 = file.CreateAttribute("ShortID");
            xmlAttribute3.Value = DialogWwiseFileGenerator.GenerateShortID();
            currentNode.Attributes.Append(xmlAttribute3);
        }
        // Copy Reference Node
        PushOrAppendChildNode(file, stack, desc.m_ReferenceOutputNode, ref currentNode);
        // PushOrAppendChildNode copies the work unit's ReferenceList into the mixer if it has none
        // and enters it. This pop returns to the mixer, so the ChildrenList is created under it,
        // leaving two pushes for ExitActorMixer.
        currentNode = stack.Pop();
        EnterOrCreateElement(file, stack, "ChildrenList", ref currentNode, null, null);
    }

    /// <summary>
    /// Pairs only with WriteActorMixer, which leaves exactly two stack entries.
    /// </summary>
    internal static void ExitActorMixer(XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode)
    {
        // removes the children list and the audio mixer itself
        currentNode = stack.Pop();
        currentNode = stack.Pop();
    }

    /// <summary>
    /// Create the random sequence container.
    /// </summary>
    /// <param name="desc">File description class</param>
    /// <param name="file">Xml file resource</param>
    /// <param name="stack">Xml Node Stack</param>
    /// <param name="currentNode">Node to create sequence container inside</param>
    /// <param name="name">Name of sequence container</param>
    /// <param name="audioMixerID">Guid string</param>
    internal static void WriteRandomSequenceContainer(WwiseFileDesc desc, XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode, string name, string audioMixerID)
    {
        // Follows the WriteActorMixer pattern for a RandomSequenceContainer: matched by Name,
        // attributes set only on creation, and the ReferenceList copied once. It ends inside the
        // container's ChildrenList with two entries pushed.
        if (EnterOrCreateElement(file, stack, "RandomSequenceContainer", ref currentNode, "Name", name))
        {
            var xmlAttribute = file.CreateAttribute("Name");
            xmlAttribute.Value = name;
            currentNode.Attributes.Append(xmlAttribute);
            var xmlAttribute2 = file.CreateAttribute("ID");
            xmlAttribute2.Value = audioMixerID;
            currentNode.Attributes.Append(xmlAttribute2);
            var xmlAttribute3 = file.CreateAttribute("ShortID");
            xmlAttribute3.Value = DialogWwiseFileGenerator.GenerateShortID();
            currentNode.Attributes.Append(xmlAttribute3);
        }
        // Copy the reference node to this node.
        PushOrAppendChildNode(file, stack, desc.m_ReferenceOutputNode, ref currentNode);
        currentNode = stack.Pop();
        EnterOrCreateElement(file, stack, "ChildrenList", ref currentNode, null, null);
    }

    internal static void ExitRandomSequenceContainer(XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode)
    {
        // removes the children list node
        currentNode = stack.Pop();
        // removes the sequence container node.
        currentNode = stack.Pop();
    }

    /// <summary>
    /// Finds the work unit, reference list and actor mixer and creates the mod's actor mixer.
    /// </summary>
    /// <param name="desc">File write description.</param>
    /// <param name="audioFile">Wwise Xml File</param>
    /// <param name="audioNodeStack">Xml Node Stack</param>
    /// <param name="currentAudioNode">Current Node inside the wwise xml file.</param>
    internal static bool InitializeAudioWorkUnit(WwiseFileDesc desc, XmlDocument audioFile, Stack<XmlNode> audioNodeStack, ref XmlNode currentAudioNode)
    {
        // Each search starts at the document root, runs recursively and takes the first match in
        // document order, so the first WorkUnit, the first ReferenceList and the first ActorMixer
        // are used wherever they sit.
        string b = "WorkUnit";
        var node = FindNodeInList(audioFile.ChildNodes, b, null, null, true);
        if (node == null)
        {
            return false;
        }
        // The WorkUnit ID is kept in desc, and it is null when the WorkUnit has no ID attribute.
        desc.m_AudioWorkUnit = GetAttributeValue(node, "ID");
        string b2 = "ReferenceList";
        var node2 = FindNodeInList(audioFile.ChildNodes, b2, null, null, true);
        // The ReferenceList is stored before the null check, so this failure leaves
        // desc.m_ReferenceOutputNode null. The later writers copy this node into each mixer,
        // container and Me-priority sound.
        desc.m_ReferenceOutputNode = node2;
        if (node2 == null)
        {
            return false;
        }
        string b3 = "ActorMixer";
        var node3 = FindNodeInList(audioFile.ChildNodes, b3, null, null, true);
        // currentAudioNode is assigned even when no ActorMixer exists, so a false result leaves it
        // null; the stack is untouched on every false return.
        currentAudioNode = node3;
        if (node3 == null)
        {
            return false;
        }
        // A missing ChildrenList is placed right after the mixer's ReferenceList child. On
        // success, three entries are pushed: the found ActorMixer, its ChildrenList and the mod's
        // mixer. currentAudioNode ends in the mod mixer's ChildrenList.
        EnterOrCreateElement(audioFile, audioNodeStack, "ChildrenList", ref currentAudioNode, null, null, EInsertBehaviour.EInsertBehaviour_AppendAfterContext, "ReferenceList");
        WriteActorMixer(desc, audioFile, audioNodeStack, ref currentAudioNode, desc.m_ModName, DialogWwiseFileGenerator.GenerateID());
        return true;
    }

    internal static void ClearXmlNodeRef(XmlNode a)
    {
    }

    /// <summary>
    /// Undoes the three pushes of InitializeAudioWorkUnit. The first two pops step back to the mod
    /// mixer and then to the outer ChildrenList. The third entry is dropped without being assigned,
    /// so currentAudioNode ends at that outer ChildrenList.
    /// </summary>
    internal static void ExitAudioWorkUnit(XmlDocument audioFile, Stack<XmlNode> audioNodeStack, ref XmlNode currentAudioNode)
    {
        currentAudioNode = audioNodeStack.Pop();
        currentAudioNode = audioNodeStack.Pop();
        audioNodeStack.Pop();
    }

    /// <summary>
    /// Enters the WorkUnit's ChildrenList and then a Folder named after the mod, pushing three
    /// entries in all: the WorkUnit, its ChildrenList and the Folder. currentEventNode ends in the
    /// folder's ChildrenList.
    /// </summary>
    internal static bool InitializeEventWorkUnit(WwiseFileDesc desc, XmlDocument eventFile, Stack<XmlNode> eventNodeStack, ref XmlNode currentEventNode)
    {
        string b = "WorkUnit";
        var node = FindNodeInList(eventFile.ChildNodes, b, null, null, true);
        currentEventNode = node;
        if (node == null)
        {
            return false;
        }
        desc.m_EventWorkUnit = GetAttributeValue(node, "ID");
        EnterOrCreateElement(eventFile, eventNodeStack, "ChildrenList", ref currentEventNode, null, null);
        EnterFolderElement(eventFile, eventNodeStack, ref currentEventNode, desc.m_ModName);
        return true;
    }

    /// <summary>
    /// Pops the three entries from InitializeEventWorkUnit, leaving currentEventNode at the
    /// WorkUnit.
    /// </summary>
    internal static void ExitEventWorkUnit(XmlDocument eventFile, Stack<XmlNode> eventNodeStack, ref XmlNode currentEventNode)
    {
        currentEventNode = eventNodeStack.Pop();
        currentEventNode = eventNodeStack.Pop();
        currentEventNode = eventNodeStack.Pop();
    }

    /// <summary>
    /// Same structure as InitializeEventWorkUnit, with the WorkUnit ID recorded in
    /// desc.m_BankWorkUnit and three entries pushed.
    /// </summary>
    internal static bool InitializeBankWorkUnit(WwiseFileDesc desc, XmlDocument bankFile, Stack<XmlNode> bankNodeStack, ref XmlNode currentBankNode)
    {
        string b = "WorkUnit";
        var node = FindNodeInList(bankFile.ChildNodes, b, null, null, true);
        currentBankNode = node;
        if (node == null)
        {
            return false;
        }
        desc.m_BankWorkUnit = GetAttributeValue(node, "ID");
        EnterOrCreateElement(bankFile, bankNodeStack, "ChildrenList", ref currentBankNode, null, null);
        EnterFolderElement(bankFile, bankNodeStack, ref currentBankNode, desc.m_ModName);
        return true;
    }

    /// <summary>
    /// Pops the three entries from InitializeBankWorkUnit, leaving currentBankNode at the WorkUnit.
    /// </summary>
    internal static void ExitBankWorkUnit(XmlDocument bankFile, Stack<XmlNode> bankNodeStack, ref XmlNode currentBankNode)
    {
        currentBankNode = bankNodeStack.Pop();
        currentBankNode = bankNodeStack.Pop();
        currentBankNode = bankNodeStack.Pop();
    }

    /// <summary>
    /// Descends through a ReferenceList, a Reference named OutputBus and an ObjectRef matched by
    /// bus name, creating whichever are missing. An ObjectRef with a different name is not
    /// replaced, and the new one is added beside it. The three pops return currentNode to where it
    /// started.
    /// </summary>
    internal static void WriteOutputBusReference(XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode, string name, string id, string unit)
    {
        EnterOrCreateElement(file, stack, "ReferenceList", ref currentNode, null, null);
        if (EnterOrCreateElement(file, stack, "Reference", ref currentNode, "Name", "OutputBus"))
        {
            var xmlAttribute = file.CreateAttribute("Name");
            xmlAttribute.Value = "OutputBus";
            currentNode.Attributes.Append(xmlAttribute);
        }
        if (EnterOrCreateElement(file, stack, "ObjectRef", ref currentNode, "Name", name))
        {
            var xmlAttribute2 = file.CreateAttribute("Name");
            xmlAttribute2.Value = name;
            currentNode.Attributes.Append(xmlAttribute2);
            var xmlAttribute3 = file.CreateAttribute("ID");
            xmlAttribute3.Value = id;
            currentNode.Attributes.Append(xmlAttribute3);
            var xmlAttribute4 = file.CreateAttribute("WorkUnitID");
            xmlAttribute4.Value = unit;
            currentNode.Attributes.Append(xmlAttribute4);
        }
        currentNode = stack.Pop();
        currentNode = stack.Pop();
        currentNode = stack.Pop();
    }

    /// <summary>
    /// Descends through PositioningInfo and AttenuationInfo to an AttenuationRef matched by Name,
    /// which gets Platform set to Linked on creation. The three pops return to the starting node.
    /// </summary>
    internal static void WriteAttenuationReference(XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode, string name, string id)
    {
        EnterOrCreateElement(file, stack, "PositioningInfo", ref currentNode, null, null);
        EnterOrCreateElement(file, stack, "AttenuationInfo", ref currentNode, null, null);
        if (EnterOrCreateElement(file, stack, "AttenuationRef", ref currentNode, "Name", name))
        {
            var xmlAttribute = file.CreateAttribute("Name");
            xmlAttribute.Value = name;
            currentNode.Attributes.Append(xmlAttribute);
            var xmlAttribute2 = file.CreateAttribute("ID");
            xmlAttribute2.Value = id;
            currentNode.Attributes.Append(xmlAttribute2);
            var xmlAttribute3 = file.CreateAttribute("Platform");
            xmlAttribute3.Value = "Linked";
            currentNode.Attributes.Append(xmlAttribute3);
        }
        currentNode = stack.Pop();
        currentNode = stack.Pop();
        currentNode = stack.Pop();
    }

    /// <summary>
    /// Finds or creates a Sound named soundName under currentNode, with Type Voice. It then fills
    /// in a comment, output overrides, a bus reference, an AudioFileSource for srcPath + soundName
    /// + ".wav", an attenuation reference and an active source entry. Attributes and text are set
    /// only on creation, so a repeat call for an existing sound keeps its IDs, comment and file
    /// path.
    /// </summary>
    internal static void WriteSoundEntry(WwiseFileDesc desc, XmlDocument file, Stack<XmlNode> stack, ref XmlNode currentNode, string srcPath, string soundName, string text, string audioID, string sourceID, ESoundPriority priority)
    {
        if (EnterOrCreateElement(file, stack, "Sound", ref currentNode, "Name", soundName))
        {
            var xmlAttribute = file.CreateAttribute("Name");
            xmlAttribute.Value = soundName;
            currentNode.Attributes.Append(xmlAttribute);
            var xmlAttribute2 = file.CreateAttribute("ID");
            xmlAttribute2.Value = audioID;
            currentNode.Attributes.Append(xmlAttribute2);
            var xmlAttribute3 = file.CreateAttribute("ShortID");
            xmlAttribute3.Value = DialogWwiseFileGenerator.GenerateShortID();
            currentNode.Attributes.Append(xmlAttribute3);
            var xmlAttribute4 = file.CreateAttribute("Type");
            xmlAttribute4.Value = "Voice";
            currentNode.Attributes.Append(xmlAttribute4);
        }
        // The comment text is written only when the Comment is created. A brand-new Sound has no
        // children, so Prepend falls back to appending there.
        if (EnterOrCreateElement(file, stack, "Comment", ref currentNode, null, null, EInsertBehaviour.EInsertBehaviour_Prepend))
        {
            currentNode.InnerText = text;
        }
        currentNode = stack.Pop();
        // Every priority except Me gets the three override properties; Me sounds instead receive a
        // copy of the work unit's ReferenceList below.
        if (priority != ESoundPriority.eSoundPriority_Me)
        {
            // The three properties are added only when the PropertyList is newly created; an
            // existing list is entered, left as it is, and popped.
            if (EnterOrCreateElement(file, stack, "PropertyList", ref currentNode, null, null, EInsertBehaviour.EInsertBehaviour_Append))
            {
                if (EnterOrCreateElement(file, stack, "Property", ref currentNode, "Name", "OverrideOutput"))
                {
                    var xmlAttribute5 = file.CreateAttribute("Name");
                    xmlAttribute5.Value = "OverrideOutput";
                    currentNode.Attributes.Append(xmlAttribute5);
                    var xmlAttribute6 = file.CreateAttribute("Type");
                    xmlAttribute6.Value = "bool";
                    currentNode.Attributes.Append(xmlAttribute6);
                    var xmlAttribute7 = file.CreateAttribute("Value");
                    xmlAttribute7.Value = "True";
                    currentNode.Attributes.Append(xmlAttribute7);
                }
                currentNode = stack.Pop();
                if (EnterOrCreateElement(file, stack, "Property", ref currentNode, "Name", "OverridePositioning"))
                {
                    var xmlAttribute8 = file.CreateAttribute("Name");
                    xmlAttribute8.Value = "OverridePositioning";
                    currentNode.Attributes.Append(xmlAttribute8);
                    var xmlAttribute9 = file.CreateAttribute("Type");
                    xmlAttribute9.Value = "bool";
                    currentNode.Attributes.Append(xmlAttribute9);
                    var xmlAttribute10 = file.CreateAttribute("Value");
                    xmlAttribute10.Value = "True";
                    currentNode.Attributes.Append(xmlAttribute10);
                }
                currentNode = stack.Pop();
                if (EnterOrCreateElement(file, stack, "Property", ref currentNode, "Name", "PositioningType"))
                {
                    var xmlAttribute11 = file.CreateAttribute("Name");
                    xmlAttribute11.Value = "PositioningType";
                    currentNode.Attributes.Append(xmlAttribute11);
                    var xmlAttribute12 = file.CreateAttribute("Type");
                    xmlAttribute12.Value = "int16";
                    currentNode.Attributes.Append(xmlAttribute12);
                    var xmlAttribute13 = file.CreateAttribute("Value");
                    xmlAttribute13.Value = "1";
                    currentNode.Attributes.Append(xmlAttribute13);
                }
                currentNode = stack.Pop();
            }
            currentNode = stack.Pop();
        }
        // Player, Hi and Lo each point OutputBus at their own bus name, ID and work unit from
        // desc. Me copies the ReferenceList and pops straight back to the Sound. Any other value
        // writes no bus reference.
        switch (priority)
        {
            case ESoundPriority.eSoundPriority_Player:
                WriteOutputBusReference(file, stack, ref currentNode, desc.m_PlayerBusName, desc.m_PlayerBusID, desc.m_PlayerBusUnit);
                break;
            case ESoundPriority.eSoundPriority_Hi:
                WriteOutputBusReference(file, stack, ref currentNode, desc.m_HiBusName, desc.m_HiBusID, desc.m_HiBusUnit);
                break;
            case ESoundPriority.eSoundPriority_Me:
                PushOrAppendChildNode(file, stack, desc.m_ReferenceOutputNode, ref currentNode);
                currentNode = stack.Pop();
                break;
            case ESoundPriority.eSoundPriority_Lo:
                WriteOutputBusReference(file, stack, ref currentNode, desc.m_LoBusName, desc.m_LoBusID, desc.m_LoBusUnit);
                break;
        }
        EnterOrCreateElement(file, stack, "ChildrenList", ref currentNode, null, null);
        // The source sits in the Sound's ChildrenList and is matched by soundName. Its ID is
        // sourceID, which the ActiveSource below reuses.
        if (EnterOrCreateElement(file, stack, "AudioFileSource", ref currentNode, "Name", soundName))
        {
            var xmlAttribute14 = file.CreateAttribute("Name");
            xmlAttribute14.Value = soundName;
            currentNode.Attributes.Append(xmlAttribute14);
            var xmlAttribute15 = file.CreateAttribute("ID");
            xmlAttribute15.Value = sourceID;
            currentNode.Attributes.Append(xmlAttribute15);
            var xmlAttribute16 = file.CreateAttribute("ShortID");
            xmlAttribute16.Value = DialogWwiseFileGenerator.GenerateShortID();
            currentNode.Attributes.Append(xmlAttribute16);
        }
        if (EnterOrCreateElement(file, stack, "Language", ref currentNode, null, null))
        {
            // The language is set to English(US) only when the element is created.
            currentNode.InnerText = "English(US)";
        }
        currentNode = stack.Pop();
        if (EnterOrCreateElement(file, stack, "AudioFile", ref currentNode, null, null))
        {
            // The path is plain concatenation, so srcPath must already end with its separator;
            // "Voice/" and "Hello" give "Voice/Hello.wav".
            currentNode.InnerText = srcPath + soundName + ".wav";
        }
        currentNode = stack.Pop();
        currentNode = stack.Pop();
        currentNode = stack.Pop();
        // Me has no case here, so Me-priority sounds get no attenuation reference.
        switch (priority)
        {
            case ESoundPriority.eSoundPriority_Player:
                WriteAttenuationReference(file, stack, ref currentNode, desc.m_PlayerAttName, desc.m_PlayerAttID);
                break;
            case ESoundPriority.eSoundPriority_Hi:
                WriteAttenuationReference(file, stack, ref currentNode, desc.m_HiAttName, desc.m_HiAttID);
                break;
            case ESoundPriority.eSoundPriority_Lo:
                WriteAttenuationReference(file, stack, ref currentNode, desc.m_LoAttName, desc.m_LoAttID);
                break;
        }
        EnterOrCreateElement(file, stack, "ActiveSourceList", ref currentNode, null, null);
        // The ActiveSource repeats the AudioFileSource's soundName and sourceID and is marked with
        // Platform Linked.
        if (EnterOrCreateElement(file, stack, "ActiveSource", ref currentNode, "Name", soundName))
        {
            var xmlAttribute17 = file.CreateAttribute("Name");
            xmlAttribute17.Value = soundName;
            currentNode.Attributes.Append(xmlAttribute17);
            var xmlAttribute18 = file.CreateAttribute("ID");
            xmlAttribute18.Value = sourceID;
            currentNode.Attributes.Append(xmlAttribute18);
            var xmlAttribute19 = file.CreateAttribute("Platform");
            xmlAttribute19.Value = "Linked";
            currentNode.Attributes.Append(xmlAttribute19);
        }
        currentNode = stack.Pop();
        currentNode = stack.Pop();
        currentNode = stack.Pop();
    }
}
