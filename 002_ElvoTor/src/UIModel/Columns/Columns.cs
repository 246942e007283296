namespace ElvoTor.UIModel.Columns {
    /// <summary>
    /// Column identifiers for every list grid. Each list owns a block of 50 values starting at a
    /// multiple of 50, for example CKeys from 50, CKeyUsers from 100 and Users from 150. If these
    /// numbers are stored or compared as integers anywhere, renumbering a member changes which
    /// column it refers to. New members should therefore get unused values rather than shift the
    /// existing ones.
    /// </summary>
    public enum Columns {
        /// <summary>
        /// Zero is the default value of the enum, so an unassigned column reads as Unknown rather
        /// than as a real column.
        /// </summary>
        Unknown = 0,
        System_No = 1,
        System_Project = 2,
        System_CustomerName = 3,
        System_CustomerAddress = 4,
        System_CustomerCity = 5,
        System_CustomerZipCode = 6,
        System_CustomerCountry = 7,
        System_CustomerPhone = 8,
        System_CustomerEmail = 9,
        /// <summary>
        /// Values 10 to 49 are unused, so the system block can grow without colliding with the
        /// CKeys block.
        /// </summary>
        CKeys_Name = 50,
        CKeys_UserAssigned = 51,
        CKeys_Mark = 52,
        CKeys_Type = 53,
        CKeys_Status = 54,
        /// <summary>
        /// This member sits outside the CKeys block of 50 to 99. Values from 1314 to 1324 are
        /// spread across several lists, so a value's range does not always tell you which list it
        /// belongs to.
        /// </summary>
        CKeys_FirmwareVersion = 1324,
        /// <summary>
        /// The CKeyUsers block (100 to 108) mirrors the Users block (150 to 158) offset by 50. The
        /// member order is the same, but nothing in the enum enforces that match.
        /// </summary>
        CKeyUsers_Name = 100,
        CKeyUsers_Role = 101,
        CKeyUsers_Status = 102,
        CKeyUsers_LoginConfiguration = 103,
        CKeyUsers_EmployeeTitle = 104,
        CKeyUsers_EmployeeFirstName = 105,
        CKeyUsers_EmployeeMiddleName = 106,
        CKeyUsers_EmployeeLastName = 107,
        CKeyUsers_EmployeeSuffix = 108,
        Users_Name = 150,
        Users_Role = 151,
        Users_Status = 152,
        Users_LoginConfiguration = 153,
        Users_EmployeeTitle = 154,
        Users_EmployeeFirstName = 155,
        Users_EmployeeMiddleName = 156,
        Users_EmployeeLastName = 157,
        Users_EmployeeSuffix = 158,
        CylinderList_Name = 200,
        CylinderList_SecondName = 201,
        CylinderList_Marking = 202,
        CylinderList_AltMarking = 203,
        CylinderList_Status = 204,
        CylinderList_Type = 205,
        CylinderList_Color = 206,
        CylinderList_LengthA = 207,
        CylinderList_LengthB = 208,
        CylinderList_FirmwareVersionA = 209,
        CylinderList_FirmwareVersionB = 210,
        CylinderList_ASICType = 211,
        CylinderList_ArticleNumber = 212,
        /// <summary>
        /// This member is out of its block. The CylinderList block itself runs from 200 to 212.
        /// </summary>
        CylinderList_FirmwareVersion = 1323,
        /// <summary>
        /// In the KeyList block, the numbers are not in declaration order. 1317 to 1319 appear
        /// before 263 and 264, and 1322 is listed last. Only the value matters, not where the
        /// member is declared.
        /// </summary>
        KeyList_Type = 250,
        KeyList_Name = 251,
        KeyList_Marking = 252,
        KeyList_AltMarking = 253,
        KeyList_KeyHolderFirstName = 254,
        KeyList_KeyHolderLastName = 255,
        KeyList_Status = 256,
        KeyList_HandOutDateTime = 257,
        KeyList_HandInDateTime = 258,
        KeyList_DeviceType = 259,
        KeyList_LastDSTUpdate = 260,
        KeyList_ArticleNumber = 261,
        KeyList_KeyHolderFullName = 262,
        KeyList_ValidityMode = 1317,
        KeyList_ValidityFrom = 1318,
        KeyList_ValidityTo = 1319,
        KeyList_LastRemoteUpdate = 263,
        KeyList_RevalidationTo = 264,
        KeyList_FirmwareVersion = 1322,
        /// <summary>
        /// The MechanicalKeyList (300) and ElectronicKeyList (350) blocks each use only the first
        /// few values of their 50.
        /// </summary>
        MechanicalKeyList_Name = 300,
        MechanicalKeyList_Marking = 301,
        MechanicalKeyList_Status = 302,
        MechanicalKeyList_KeyHolder = 303,
        ElectronicKeyList_Name = 350,
        ElectronicKeyList_Marking = 351,
        ElectronicKeyList_Status = 352,
        ElectronicKeyList_KeyType = 353,
        ElectronicKeyList_KeyHolder = 354,
        CylinderKeyGroupList_Name = 400,
        CylinderKeyGroupList_Marking = 401,
        CylinderKeyGroupList_Status = 402,
        CylinderKeyGroupList_Side = 403,
        CylinderKeyGroupList_AltMarking = 404,
        CylinderKeyGroupList_Type = 405,
        EmployeeList_FirstName = 450,
        EmployeeList_LastName = 451,
        EmployeeList_Number = 452,
        EmployeeList_Status = 453,
        EmployeeList_Title = 454,
        EmployeeList_MiddleName = 455,
        EmployeeList_Phone = 456,
        EmployeeList_WorkFax = 457,
        EmployeeList_Email = 458,
        EmployeeList_WorkPlace = 459,
        EmployeeList_Organization = 460,
        EmployeeList_Profession = 461,
        EmployeeList_Department = 462,
        EmployeeList_Office = 463,
        EmployeeList_IsUser = 464,
        EmployeeList_CreationDateTime = 465,
        EmployeeList_ValidDateTime = 466,
        EmployeeList_AddressStreet = 467,
        EmployeeList_AddressCity = 468,
        EmployeeList_AddressZipCode = 469,
        EmployeeList_AddressState = 470,
        EmployeeList_AddressCountry = 471,
        EmployeeList_Username = 472,
        EmployeeList_Suffix = 473,
        /// <summary>
        /// The VisitorList block follows the EmployeeList layout up to the office field. After
        /// that, in-time and out-time take the places of the employee-only fields.
        /// </summary>
        VisitorList_FirstName = 500,
        VisitorList_LastName = 501,
        VisitorList_Number = 502,
        VisitorList_Status = 503,
        VisitorList_Title = 504,
        VisitorList_MiddleName = 505,
        VisitorList_Phone = 506,
        VisitorList_WorkFax = 507,
        VisitorList_Email = 508,
        VisitorList_WorkPlace = 509,
        VisitorList_Organization = 510,
        VisitorList_Profession = 511,
        VisitorList_Department = 512,
        VisitorList_Office = 513,
        VisitorList_CreationDateTime = 514,
        VisitorList_InDateTime = 515,
        VisitorList_OutDateTime = 516,
        VisitorList_AddressStreet = 517,
        VisitorList_AddressCity = 518,
        VisitorList_AddressZipCode = 519,
        VisitorList_AddressState = 520,
        VisitorList_AddressCountry = 521,
        VisitorList_Suffix = 522,
        CKeysxUser_Name = 550,
        CKeysxUser_Mark = 551,
        CKeysxUser_Type = 552,
        CKeysxUser_HandInDateTime = 553,
        CKeysxUser_SystemNumber = 554,
        KeysInPossessionList_Name = 600,
        KeysInPossessionList_Marking = 601,
        KeysInPossessionList_HandInDateTime = 602,
        KeysInPossessionList_Type = 603,
        /// <summary>
        /// PersonList combines the employee and visitor fields in one block of 650 to 676. Its key
        /// marking column is at 1316.
        /// </summary>
        PersonList_FirstName = 650,
        PersonList_LastName = 651,
        PersonList_Number = 652,
        PersonList_Status = 653,
        PersonList_Title = 654,
        PersonList_MiddleName = 655,
        PersonList_Phone = 656,
        PersonList_WorkFax = 657,
        PersonList_Email = 658,
        PersonList_WorkPlace = 659,
        PersonList_Organization = 660,
        PersonList_Profession = 661,
        PersonList_Department = 662,
        PersonList_Office = 663,
        PersonList_IsUser = 664,
        PersonList_CreationDateTime = 665,
        PersonList_EmployeeValidDateTime = 666,
        PersonList_AddressStreet = 667,
        PersonList_AddressCity = 668,
        PersonList_AddressZipCode = 669,
        PersonList_AddressState = 670,
        PersonList_AddressCountry = 671,
        PersonList_Username = 672,
        PersonList_VisitorInDateTime = 673,
        PersonList_VisitorOutDateTime = 674,
        PersonList_PersonType = 675,
        PersonList_Suffix = 676,
        PersonList_KeyMarking = 1316,
        /// <summary>
        /// The three overdue lists take the blocks starting at 700, 750 and 800. Each full-name
        /// column comes later: 1320 for employees and 1321 for visitors.
        /// </summary>
        OverdueKeyList_KeyName = 700,
        OverdueKeyList_KeyMark = 701,
        OverdueKeyList_KeyHolderName = 702,
        OverdueKeyList_HandOutDateTime = 703,
        OverdueKeyList_HandInDateTime = 704,
        OverdueKeyList_KeyHolderEmail = 705,
        OverdueKeyList_KeyHolderPhone = 706,
        OverdueEmployeeList_Name = 750,
        OverdueEmployeeList_Surname = 751,
        OverdueEmployeeList_Number = 752,
        OverdueEmployeeList_Email = 753,
        OverdueEmployeeList_Phone = 754,
        OverdueEmployeeList_MiddleName = 755,
        OverdueEmployeeList_Title = 756,
        OverdueEmployeeList_Suffix = 757,
        OverdueEmployeeList_FullName = 1320,
        OverdueVisitorList_Name = 800,
        OverdueVisitorList_Surname = 801,
        OverdueVisitorList_Number = 802,
        OverdueVisitorList_InDateTime = 803,
        OverdueVisitorList_OutDateTime = 804,
        OverdueVisitorList_Email = 805,
        OverdueVisitorList_Phone = 806,
        OverdueVisitorList_MiddleName = 807,
        OverdueVisitorList_Title = 808,
        OverdueVisitorList_Suffix = 809,
        OverdueVisitorList_FullName = 1321,
        CylinderGroupList_Name = 850,
        CylinderGroupList_Marking = 851,
        CylinderGroupList_AltMarking = 852,
        CylinderGroupList_Status = 853,
        CylinderGroupList_Type = 854,
        CylinderGroupList_Checked = 855,
        CylinderGroupList_SecondName = 1315,
        JobCylinderList_Status = 900,
        JobCylinderList_CKeyMarking = 901,
        JobCylinderList_CKeyName = 902,
        JobCylinderList_CylinderName = 903,
        JobCylinderList_CylinderSecondName = 904,
        JobCylinderList_CylinderMarking = 905,
        JobCylinderList_TaskQty = 906,
        JobCylinderList_Checked = 907,
        JobCylinderList_Side = 908,
        JobCylinderList_CylinderAltMarking = 909,
        JobKeyList_TaskQty = 950,
        JobKeyList_KeyMarking = 951,
        JobKeyList_KeyName = 952,
        JobKeyList_Checked = 953,
        BrokenLostCylinderList_CylinderName = 1000,
        BrokenLostCylinderList_CylinderSecondName = 1001,
        BrokenLostCylinderList_CylinderMarking = 1002,
        BrokenLostCylinderList_Checked = 1003,
        BrokenLostCylinderList_Side = 1004,
        KeyAccessesCylinderList_Name = 1050,
        KeyAccessesCylinderList_Marking = 1051,
        KeyAccessesCylinderList_KeyHolderName = 1052,
        KeyAccessesCylinderList_Status = 1053,
        KeyAccessesCylinderList_Side = 1054,
        /// <summary>
        /// The two audit trail lists do not share an order. For keys, the holder name is at 1314,
        /// outside the 1150 block.
        /// </summary>
        CylinderAuditTrailList_ElementMarking = 1100,
        CylinderAuditTrailList_KeyHolderName = 1101,
        CylinderAuditTrailList_Date = 1102,
        CylinderAuditTrailList_ClearCommand = 1103,
        CylinderAuditTrailList_CommandResult = 1104,
        CylinderAuditTrailList_ElementName = 1105,
        CylinderAuditTrailList_ElementType = 1106,
        KeyAuditTrailList_ElementName = 1150,
        KeyAuditTrailList_ElementMarking = 1151,
        KeyAuditTrailList_Date = 1152,
        KeyAuditTrailList_ClearCommand = 1153,
        KeyAuditTrailList_CommandResult = 1154,
        KeyAuditTrailList_ElementType = 1155,
        KeyAuditTrailList_KeyHolderName = 1314,
        BackupReminderList_SystemNumber = 1200,
        BackupReminderList_SystemProject = 1201,
        BackupReminderList_Date = 1202,
        /// <summary>
        /// Event log lists break the step of 50. Status starts at 1250, access at 1270, and
        /// hand-out at 1355, after the remote list.
        /// </summary>
        EventLogsStatusList_ChangedStatus = 1250,
        EventLogsStatusList_DateTime = 1251,
        EventLogsStatusList_KeyHolderName = 1252,
        EventLogsStatusList_CKeyUserName = 1253,
        EventLogsStatusList_Comments = 1254,
        EventLogsAccessList_Name = 1270,
        EventLogsAccessList_Marking = 1271,
        EventLogsAccessList_Side = 1272,
        EventLogsAccessList_ChangedAccess = 1273,
        EventLogsAccessList_DateTime = 1274,
        EventLogsAccessList_CKeyUserName = 1275,
        EventLogsAccessList_ElementChangedType = 1276,
        EventLogsHandOutList_Name = 1355,
        EventLogsHandOutList_Marking = 1356,
        EventLogsHandOutList_HandOutDateTime = 1357,
        EventLogsHandOutList_HandInDateTime = 1358,
        EventLogsHandOutList_Type = 1359,
        /// <summary>
        /// The firmware session blocks start at 1290 and 1300 and step by 10, not 50. The member
        /// names are used exactly as spelled.
        /// </summary>
        FirwareUpgradeSessionList_CKeyName = 1290,
        FirwareUpgradeSessionList_CKeyMarking = 1291,
        FirwareUpgradeSessionList_DateTime = 1292,
        FirwareUpgradeSessionDetailList_CylinderName = 1300,
        FirwareUpgradeSessionDetailList_CylinderMarking = 1301,
        FirwareUpgradeSessionDetailList_Command = 1302,
        FirwareUpgradeSessionDetailList_CommandResult = 1303,
        FirwareUpgradeSessionDetailList_ActiveFirmware = 1304,
        FirwareUpgradeSessionDetailList_FirmwareVersion = 1305,
        FirwareUpgradeSessionDetailList_Side = 1306,
        /// <summary>
        /// The import issue block (1307 to 1313) is followed immediately by 1314, which belongs to
        /// KeyAuditTrailList.
        /// </summary>
        ImportIssuesList_Issue = 1307,
        ImportIssuesList_Element = 1308,
        ImportIssuesList_Identity = 1309,
        ImportIssuesList_Reason = 1310,
        ImportIssuesList_FieldName = 1311,
        ImportIssuesList_Value = 1312,
        ImportIssuesList_Marking = 1313,
        /// <summary>
        /// RemoteList takes 1350 to 1354, so the hand-out log list continues at 1355 and the
        /// HandOut columns start at 1360.
        /// </summary>
        RemoteList_Name = 1350,
        RemoteList_Marking = 1351,
        RemoteList_Status = 1352,
        RemoteList_LastHeartbeat = 1353,
        RemoteList_IPAddress = 1354,
        HandOut_Type = 1360,
        HandOut_Name = 1361,
        HandOut_Marking = 1362,
    }
}
