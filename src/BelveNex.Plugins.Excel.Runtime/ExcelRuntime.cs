/*
 * Shared base for Excel runtimes. It turns binder settings or explicit values into
 * ExcelConstructs, builds an ExcelClient from them and opens or creates the workbook, and closes a
 * client with the requested save mode. The GetExcelServer helpers only fill fields. The
 * GetExcelBase helpers make the Excel call and report failures through Muffle as
 * OpenWorkbookFailed or CreateWorkbookFailed with the original message. GetExcelBaseClient
 * combines both for SessionBinder connections and CloseExcelClientBase is its closing counterpart;
 * neither adds nor removes sessions, so callers manage those.
 */
using BelveNex.Plugins;
using BelveNex.Plugins.Excel.Actions;
using BelveNex.Plugins.Excel.ExcelClient;
using BelveNex.Plugins.Runtime;
using BelveNex.Resources.Plugins.Excel;
using System;
using System.IO;
using BelveNex.Plugins.Excel.Binders.Excel;

namespace BelveNex.Plugins.Excel.Runtime
{
    public abstract class ExcelRuntime : ActivityRuntime
    {
        /// <summary>
        /// Fills only Workbook and visibility from a ConnectWorkbookBinder; the cast throws
        /// InvalidCastException if args.Binder is another type.
        /// </summary>
        protected ExcelConstructs GetExcelServer(ExecuteArgs args)
        {
            ExcelConstructs excelConstructs = new ExcelConstructs();
            ConnectWorkbookBinder connectWorkbookBinder = (ConnectWorkbookBinder)args.Binder;
            excelConstructs.Workbook = connectWorkbookBinder.RWorkbook;
            excelConstructs.Isvisible = connectWorkbookBinder.Invisible;

            return excelConstructs;
        }

        /// <summary>
        /// Same two fields as GetExcelServer, taken from explicit arguments so no binder is needed.
        /// </summary>
        protected ExcelConstructs GetExcelServerCustom(string workbook, bool visible)
        {
            ExcelConstructs excelConstructs = new ExcelConstructs();
            excelConstructs.Workbook = workbook;
            excelConstructs.Isvisible = visible;

            return excelConstructs;
        }

        /// <summary>
        /// Adds the template path and the overwrite flag, taken from WorkbookExist, to the fields
        /// GetExcelServer sets; the path is used as given with no extension added.
        /// </summary>
        protected ExcelConstructs GetExcelServerCreate(ExecuteArgs args)
        {
            ExcelConstructs excelConstructs = new ExcelConstructs();
            ConnectWorkbookBinder connectWorkbookBinder = (ConnectWorkbookBinder)args.Binder;
            excelConstructs.Workbook = connectWorkbookBinder.RWorkbook;
            excelConstructs.WorkookTemplet = connectWorkbookBinder.WorkbookTemplate;
            excelConstructs.Isvisible = connectWorkbookBinder.Invisible;
            excelConstructs.Overwrite = connectWorkbookBinder.WorkbookExist;

            return excelConstructs;
        }

        /// <summary>
        /// Explicit-argument form of GetExcelServerCreate, with overwrite mapped to Overwrite and
        /// workbookTemplate to WorkookTemplet.
        /// </summary>
        protected ExcelConstructs GetExcelServerCustomCreate(string workbook, bool visible, bool overwrite, string workbookTemplate)
        {
            ExcelConstructs excelConstructs = new ExcelConstructs();
            excelConstructs.Workbook = workbook;
            excelConstructs.WorkookTemplet = workbookTemplate;
            excelConstructs.Isvisible = visible;
            excelConstructs.Overwrite = overwrite;

            return excelConstructs;
        }

        /// <summary>
        /// Construction and OpenWorkBook share one try, so a failure in either is wrapped as
        /// OpenWorkbookFailed with the original message; the return value is whatever was assigned
        /// before any failure.
        /// </summary>
        protected ExcelBase GetExcelBase(ExcelConstructs server)
        {
            ExcelBase excelClient = null;
            try
            {
                excelClient = new BelveNex.Plugins.Excel.ExcelClient.ExcelClient(server);
                excelClient.OpenWorkBook();
            }
            catch (Exception ex)
            {
                Muffle(delegate
                {
                    throw new ActivityException(ExcelError.OpenWorkbookFailed, ex.Message);
                });
            }
            return excelClient;
        }

        /// <summary>
        /// Mirrors GetExcelBase but calls CreateWorkBook and wraps failures as
        /// CreateWorkbookFailed.
        /// </summary>
        protected ExcelBase GetExcelBaseCreate(ExcelConstructs server)
        {
            ExcelBase excelClient = null;
            try
            {
                excelClient = new BelveNex.Plugins.Excel.ExcelClient.ExcelClient(server);
                excelClient.CreateWorkBook();
            }
            catch (Exception ex)
            {
                Muffle(delegate
                {
                    throw new ActivityException(ExcelError.CreateWorkbookFailed, ex.Message);
                });
            }
            return excelClient;
        }

        /// <summary>
        /// Returns null when ResourceTypeConnection is not ExcelClient or when the connection type
        /// matches neither case, so callers must allow for a null client.
        /// </summary>
        protected ExcelBase GetExcelBaseClient(SessionBinder binder)
        {
            ExcelBase excelClient = null;

            if (binder.ResourceTypeConnection == ResourceTypeConnection.ExcelClient)
            {
                switch (binder.ConnectionType)
                {
                    case Connection.OpenExisting:
                        if (!File.Exists(binder.RWorkbook))
                        {
                            Muffle(delegate
                            {
                                throw new ActivityException(ExcelError.FileNotFound, R.FileNotFind);
                            });
                        }


                        // Open and modify passwords are copied only in this branch; the create
                        // branch sets template and overwrite instead.
                        ExcelConstructs server = new ExcelConstructs();
                        server.Workbook = binder.RWorkbook;
                        server.Isvisible = binder.Invisible;
                        server.OpenPassword = binder.OpenPassword;
                        server.ModifyPassword = binder.ModifyPassword;

                        Log(R.ActivityOpeningWorkbook, server.Workbook);

                        try
                        {
                            excelClient = new BelveNex.Plugins.Excel.ExcelClient.ExcelClient(server);
                            excelClient.OpenWorkBook();
                        }
                        catch (Exception ex)
                        {
                            Muffle(delegate
                            {
                                throw new ActivityException(ExcelError.OpenWorkbookFailed, ex.Message);
                            });
                        }

                        break;

                    case Connection.CreateNew:


                        bool workbookExist = binder.WorkbookExist;

                        ExcelConstructs serverConstructCreate = new ExcelConstructs();
                        serverConstructCreate.Workbook = binder.RWorkbook;
                        serverConstructCreate.WorkookTemplet = binder.WorkbookTemplate;
                        serverConstructCreate.Isvisible = binder.Invisible;
                        serverConstructCreate.Overwrite = binder.WorkbookExist;
                        Log(R.ActivityXreatingWorkbook, serverConstructCreate.Workbook);


                        // The existence check uses binder.RWorkbook as given; unlike
                        // ConnectWorkbookRuntime no ".xlsx" is appended first, so "C:\Data\report"
                        // is checked without an extension.
                        if (!workbookExist)
                        {
                            if (File.Exists(binder.RWorkbook))
                            {
                                Muffle(delegate
                                {
                                    throw new ActivityException(ExcelError.FileExists, R.FileExist);
                                });
                            }
                        }

                        try
                        {
                            excelClient = new BelveNex.Plugins.Excel.ExcelClient.ExcelClient(serverConstructCreate);
                            excelClient.CreateWorkBook();
                        }
                        catch (Exception ex)
                        {
                            Muffle(delegate
                            {
                                throw new ActivityException(ExcelError.CreateWorkbookFailed, ex.Message);
                            });
                        }
                        break;
                }

            }
            return excelClient;
        }

        /// <summary>
        /// Logs first, then builds the closing options: Workbook and save mode always, SaveFile and
        /// Overwrite only for SaveChanges. In that mode an existing SaveFile with overwrite off is
        /// reported as FileExists through Muffle before CloseWorkBook runs. Exceptions from
        /// CloseWorkBook propagate unwrapped.
        /// </summary>
        protected void CloseExcelClientBase(ExcelBase excelClientBase, SessionBinder binder)
        {
            string workbook = excelClientBase.Server.Workbook;
            Log(R.ActivityClosingWorkbook, workbook);
            ExcelClosingConstructs excelClosing = new ExcelClosingConstructs();
            excelClosing.Workbook = workbook;
            excelClosing.ExcelEndSessionSave = binder.ExcelEndSessionSave;
            if (binder.ExcelEndSessionSave == ExcelEndSessionSave.SaveChanges)
            {
                bool overwrite = binder.WorkbookExistOverwrite;
                excelClosing.SaveFile = binder.SaveFile;
                excelClosing.Overwrite = binder.WorkbookExistOverwrite;
                if (File.Exists(binder.SaveFile) && !overwrite)
                {
                    Muffle(delegate
                    {
                        throw new ActivityException(ExcelError.FileExists, R.FileExist);
                    });
                }
            }
            excelClientBase.CloseWorkBook(excelClosing);
        }

    }
}
