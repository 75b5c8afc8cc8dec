/*
 * Turns a page-description JSON into flat DataTables of field definitions, one row per field. The
 * constructor parses the template once into jo. Each Get method then reads one of two places. One
 * is the layout tree under data.viewApplication.view.containers, where a section is found by group
 * code. The other is the model list under data.viewmodel.entities, where an entity is found by
 * cDataSourceName. The typed methods deserialize the found section into an entity property and
 * flatten its controls or fields into EbVoucherEntity rows that carry the bill number and id. The
 * inspection methods instead splice control arrays as text and convert them with JsonHelper.
 * Entity properties are overwritten on every call, and GetVoucherBody reads EcEntity, so
 * GetVoucherEntity must run first on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal.OmsVoucher {
	/// <summary>
	/// 单据数据处理类
	/// 数据映射，将其他单据映射到exc，举个例子 当前为订单单据， 
	/// 传入的是一个零售或分销的订单单据的json数据格式 ， 将这个其他单据映射为exc
	/// </summary>
	public class VoucherMapData {
		/// <summary>
		/// Parsed template, set by Init and read by every Get method; each method walks down from
		/// its data node, so the template needs data.viewApplication or data.viewmodel as the
		/// method requires.
		/// </summary>
		private JObject jo;

		/// <summary>
		/// Raw template text kept so Init can parse it again; re-running Init replaces jo but
		/// leaves the entity properties from earlier calls untouched.
		/// </summary>
		private string _jsonTemplate;
		/// <summary>
		/// 映射的类   贸易单据
		/// </summary>
		public EcVouchModelTrade EcModelEntity { get; set; }
		/// <summary>
		/// 映射Model 单据体
		/// </summary>
		public EcVouchModelOrder EcModelEntityBody { get; set; }

		/// <summary>
		/// 映射的类
		/// </summary>
		public EcVoucherEntity EcEntity { get; set; }
		/// <summary>
		/// 映射的类，单据体
		/// </summary>
		public EcVoucherEntityBody EcEntityBody { get; set; }
		public DataTable DtHeadData { get; set; }
		public DataTable DtBodyData { get; set; }

		/// <summary>
		/// 单据数据处理类
		/// 数据映射，将其他单据映射到指定bill的数据格式，比如当前是订单原始单据组织后，
		/// 传入的是一个零售或分销的订单单据的json数据格式 ， 将这个单据的json数据映射到我们原始数据单据格式
		/// 然后处理完后返回给新架构用于显示单据数据
		/// </summary>
		/// <param name="jsonTemplate">零售订单单据的json数据格式</param>
		public VoucherMapData(string jsonTemplate) {
			// The text is stored before Init because Init parses the field, not the parameter;
			// malformed JSON makes the constructor throw, so no instance is produced.
			this._jsonTemplate = jsonTemplate;
			Init();
		}

		/// <summary>
		/// 初始化数据结构
		/// </summary>
		public void Init() {
			// JObject.Parse accepts only a top-level JSON object; an array or malformed text
			// throws JsonReaderException and jo keeps its previous value.
			jo = JObject.Parse(_jsonTemplate);
		}

		/// <summary>
		/// 获取映射后的数据 贸易表头
		/// </summary>
		public DataTable GetVoucherEntity() {
			// Trade header layout: finds the child container whose cGroupCode is
			// ec_tradeorder_head_page, deserializes it into EcEntity and emits one row per
			// control. EcEntity stays set afterwards, and GetVoucherBody depends on it.
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			// Only two levels are searched, the top-level containers and their direct child
			// containers; a group nested deeper is not found.
			var controls = jo["data"]["viewApplication"]["view"]["containers"];

			//遍历container
			foreach (var item in controls) {
				// Each item is re-parsed into a JObject just to ask whether it has a containers
				// property; an item that is not a JSON object makes this parse throw.
				JObject itDic = JObject.Parse(item.ToString());
				if (itDic.Property("containers") == null) {
					continue;
				} else {
					foreach (var itm in item["containers"]) {
						// Every child container must carry cGroupCode, because a missing key
						// yields a null token and ToString on it throws; with no break, the last
						// matching container wins if several share the code.
						if (itm["cGroupCode"].ToString() == "ec_tradeorder_head_page") {
							jsonHead = itm.ToString();
						}
					}
				}
			}
			//把json数据格式的数据 映射到我们的actionModel
			EcEntity = JsonConvert.DeserializeObject<EcVoucherEntity>(jsonHead);
			// If no container matched, jsonHead is still empty and there is no entity to map. Rows
			// come out in container order, then in control order within each container.
			dt = ListMapTable.ListToTable(EcEntitiesToEbEntities());
			return dt;
		}
		/// <summary>
		/// 获取映射后的数据 贸易表体
		/// </summary>
		public DataTable GetVoucherBody() {
			// Same two-level search as GetVoucherEntity but for ec_tradeorder_body_page, stored in
			// EcEntityBody; the body layout has one more nesting level, so EcEntitiesToEbBody
			// walks containers of containers.
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			var controls = jo["data"]["viewApplication"]["view"]["containers"];

			//遍历container
			foreach (var item in controls) {
				JObject itDic = JObject.Parse(item.ToString());
				if (itDic.Property("containers") == null) {
					continue;
				} else {
					foreach (var itm in item["containers"]) {
						if (itm["cGroupCode"].ToString() == "ec_tradeorder_body_page") {
							jsonHead = itm.ToString();
						}
					}
				}
			}
			//把json数据格式的数据 映射到我们的actionModel
			EcEntityBody = JsonConvert.DeserializeObject<EcVoucherEntityBody>(jsonHead);
			// EcEntitiesToEbBody reads EcEntity.cCode, so EcEntity must already be set by
			// GetVoucherEntity on this instance, or this call fails on a null reference.
			dt = ListMapTable.ListToTable(EcEntitiesToEbBody());
			return dt;
		}

		/// <summary>
		/// 映射Model层
		/// </summary>
		public DataTable GetModelVoucherEntity() {
			// Model header: instead of layout containers it scans data.viewmodel.entities for the
			// trade order entity, stores it in EcModelEntity and emits one row per field.
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			var entities = jo["data"]["viewmodel"]["entities"];

			//遍历entities
			foreach (var item in entities) {
				// Every entity must have cDataSourceName or ToString on the missing token throws;
				// the break keeps the first match, unlike the layout searches, which keep the
				// last.
				if (item["cDataSourceName"].ToString() == "ec.ec_tradeorder.TradeOrder") {
					jsonHead = item.ToString();
					break;
				}
			}
			//把json数据格式的数据 映射到 actionModel
			EcModelEntity = JsonConvert.DeserializeObject<EcVouchModelTrade>(jsonHead);
			// Rows built here take bill number and id from data.viewmodel (cBillNo, iBillId), not
			// from viewApplication.
			dt = ListMapTable.ListToTable(EcModelEntitiesToEbEntities());
			return dt;
		}
		/// <summary>
		/// 映射Model层 单据体
		/// </summary>
		public DataTable GetModelVoucherBody() {
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			var entities = jo["data"]["viewmodel"]["entities"];

			//遍历entities
			foreach (var item in entities) {
				// Matches the trade order detail entity; the break means a later entity with the
				// same name is ignored.
				if (item["cDataSourceName"].ToString() == "ec.ec_tradeorder.TradeOrderDetail") {
					jsonHead = item.ToString();
					break;
				}
			}
			//把json数据格式的数据 映射到 actionModel
			EcModelEntityBody = JsonConvert.DeserializeObject<EcVouchModelOrder>(jsonHead);
			// Unlike the layout body, the model body needs no earlier call, because its
			// cardsection comes from EcModelEntityBody itself.
			dt = ListMapTable.ListToTable(EcModelEntitiesToEbBody());
			return dt;
		}

		/// <summary>
		/// 获取单据基本信息
		/// </summary>
		private string GetBillNo() {
			// A missing cBillNo or missing parent node gives a null token and ToString throws; a
			// JSON null value prints as an empty string, so the returned string is not null.
			string billNo = jo["data"]["viewApplication"]["cBillNo"].ToString();
			return billNo;
		}
		/// <summary>
		/// 获取单据基本信息
		/// </summary>
		private string GetModelBillNo() {
			// Same lookup as GetBillNo, read under data.viewmodel.
			string billNo = jo["data"]["viewmodel"]["cBillNo"].ToString();
			return billNo;
		}

		/// <summary>
		/// 获取单据Id基本信息
		/// </summary>
		private string GetBillId() {
			// The id is returned as text and converted by callers with Convert.ToInt32, so an
			// empty or non-numeric value throws FormatException and a value above Int32.MaxValue
			// throws OverflowException.
			string billId = jo["data"]["viewApplication"]["billid"].ToString();
			return billId;
		}
		/// <summary>
		/// 获取单据Id基本信息
		/// </summary>
		private string GetModelBillId() {
			// Model counterpart of GetBillId, read from iBillId, with the same Int32 conversion
			// limits at the call sites.
			string billId = jo["data"]["viewmodel"]["iBillId"].ToString();
			return billId;
		}

		/// <summary>
		/// 表头
		/// </summary>
		private List<EbVoucherEntity> EcEntitiesToEbEntities() {
			// One EbVoucherEntity per control of each container in EcEntity. For example,
			// containers holding 3 and 0 controls yield 3 rows, each stamped with the bill number,
			// bill id and EcEntity.cCode.
			string billNo = GetBillNo();
			string billId = GetBillId();
			List<EbVoucherEntity> ebEntities = new List<EbVoucherEntity>();
			foreach (var item in EcEntity.containers) {
				// A container whose controls list is null adds no rows; an empty list adds none
				// either.
				if (item.controls == null) {
					continue;
				}
				foreach (var itm in item.controls) {
					EbVoucherEntity ebEntity = new EbVoucherEntity();
					if (item.cName != null) {
						ebEntity.GroupName = item.cName;
					}
					// Bill number and id are read once before the loops and copied onto every row.
					if (billNo != null) {
						ebEntity.cardnum = billNo;
					}
					if (billId != null) {
						// Converted per row, so a non-numeric id throws on the first control
						// rather than before the loop.
						ebEntity.vt_id = Convert.ToInt32(billId);
					}
					if (EcEntity.cCode != null) {
						ebEntity.cardsection = EcEntity.cCode;
					}
					if (itm.cFieldName != null) {
						ebEntity.fieldname = itm.cName;
					}
					if (itm.cCaption != null) {
						ebEntity.carditemname = itm.cCaption;
					}
					if (itm.cShowCaption != null) {
						ebEntity.cardformula1 = itm.cShowCaption;
					}
					if (itm.iTabIndex != null) {
						ebEntity.tabindex = Convert.ToInt32(itm.iTabIndex);
					}
					if (itm.bShowIt != null) {
						ebEntity.showit = Convert.ToBoolean(itm.bShowIt);
					}
					if (itm.iFieldType != null) {
						ebEntity.fieldtype = Convert.ToInt32(itm.iFieldType);
					}
					// refertype separates reference pickers (1) from all other controls (0); the
					// comparison lowercases first, so Refer and REFER both match.
					if (itm.cControlType != null) {
                        // 针对  订单表头里面有几个Input的类型是参照，所以要判断
                        ebEntity.realControlType = itm.cControlType; //保存真实的控件类型
						if (itm.cControlType.ToLower() == "refer") {
							ebEntity.refertype = 1;
						} else {
							// For non-reference controls the control type overrides the fieldtype
							// taken from iFieldType above. Date and datetime pickers become 5,
							// time picker 7, number input 4 and cmbox 10; any other type keeps
							// iFieldType. For example, a DatePicker with iFieldType 1 ends as
							// fieldtype 5.
							ebEntity.refertype = 0;
							if (itm.cControlType.ToLower() == "datepicker" || itm.cControlType.ToLower() == "datetimepicker")
								ebEntity.fieldtype = 5;
							// This starts a second if chain after the date test; the results do
							// not conflict, because a date type never equals any of the later
							// strings.
							if (itm.cControlType.ToLower() == "timepicker")
								ebEntity.fieldtype = 7;
							else if (itm.cControlType.ToLower() == "inputnumber")
								ebEntity.fieldtype = 4;
                            else if (itm.cControlType.ToLower() == "cmbox") {
                                ebEntity.fieldtype = 10; //下拉框 使用枚举  10
                            }
                        }
                    }
					if (itm.bCanModify != null) {
						ebEntity.canmodify = Convert.ToBoolean(itm.bCanModify);
					}
					if (itm.iMaxLength != null) {
						ebEntity.maxlength = Convert.ToInt32(itm.iMaxLength);
					}
					if (itm.iMaxShowLen != null) {
						ebEntity.maxshowlen = Convert.ToInt32(itm.iMaxShowLen);
					}
					if (itm.iNumPoint != null) {
						ebEntity.numpoint = Convert.ToInt32(itm.iNumPoint);
					}
					if (itm.bIsNull != null) {
						ebEntity.isnull = Convert.ToBoolean(itm.bIsNull);
					}
					if (itm.isDeleted != null) {
						ebEntity.candelete = Convert.ToInt32(itm.isDeleted);
					}
					if (itm.iColWidth != null) {
						ebEntity.width = Convert.ToInt32(itm.iColWidth);
					}
					if (itm.bEnum != null) {
						ebEntity.isenum = Convert.ToBoolean(itm.bEnum);
					}
					if (itm.cEnumString != null) {
						ebEntity.enumtypestring = itm.cEnumString;
					}
					if (itm.cEnumType != null) {
						ebEntity.enumtype = itm.cEnumType;
					}
					// Only the exact lowercase string true gives needsum 1; True, TRUE or any
					// other text gives 0, and a null value leaves needsum unassigned.
					if (itm.bNeedSum != null) {
						if (itm.bNeedSum == "true") {
							ebEntity.needsum = 1;
						} else {
							ebEntity.needsum = 0;
						}
					}
					if (itm.cRefType != null) {
						ebEntity.refid = itm.cRefType;
					}
					if (itm.iBillTplGroupId != null) {
						ebEntity.groupid = Convert.ToInt32(itm.iBillTplGroupId);
					}
					if (itm.cFormatData != null) {
						ebEntity.formatdata = itm.cFormatData;
					}
					if (itm.bMustSelect != null) {
						ebEntity.cannotselect = Convert.ToBoolean(itm.bMustSelect);
					}
					if (itm.bSplit != null) {
						ebEntity.formatchar = itm.bSplit;
					}
					// In the header mapping, width above and colWidth here both come from
					// iColWidth; the layout body mappings fill width from iMaxLength instead.
					if (itm.iColWidth != null) {
						ebEntity.colWidth = Convert.ToInt32(itm.iColWidth);
					}
					if (itm.iOrder != null) {
						ebEntity.Order = Convert.ToInt32(itm.iOrder);
					}
					if (itm.cRefRetId != null) {
						ebEntity.cRefretId = itm.cRefRetId;
					}
					if (itm.bSelfDefine != null) {
						ebEntity.bSelfDefine = PubFuncVoucher.ConvertToBoolean(itm.bSelfDefine);
					}
					if (itm.refReturn != null) {
						ebEntity.refReturn = itm.refReturn;
					}
					// Rows are appended in container order and then control order, which is the
					// order ListToTable receives them.
					ebEntities.Add(ebEntity);
				}
			}
			return ebEntities;
		}
		/// <summary>
		/// 单据体
		/// </summary>
		private List<EbVoucherEntity> EcEntitiesToEbBody() {
			// Three-level walk (outer container, inner container, control) with one row per
			// control; outer containers without child containers and inner ones without controls
			// are skipped.
			string billNo = GetBillNo();
			string billId = GetBillId();
			List<EbVoucherEntity> ebEntities = new List<EbVoucherEntity>();
			foreach (var item in EcEntityBody.containers) {
				if (item.containers == null) {
					continue;
				}
				foreach (var itm in item.containers) {
					if (itm.controls == null) {
						continue;
					}
					foreach (var itt in itm.controls) {
						EbVoucherEntity ebEntity = new EbVoucherEntity();
						// GroupName is the inner container's name, written only when the outer
						// container also has a cName.
						if (item.cName != null) {
							ebEntity.GroupName = itm.cName;
						}
						if (billNo != null) {
							ebEntity.cardnum = billNo;
						}
						if (billId != null) {
							ebEntity.vt_id = Convert.ToInt32(billId);
						}
						// cardsection comes from the header entity EcEntity, not from
						// EcEntityBody, so body rows carry the header's code.
						if (EcEntity.cCode != null) {
							ebEntity.cardsection = EcEntity.cCode;
						}
						if (itt.cFieldName != null) {
							ebEntity.fieldname = itt.cName;
						}
						if (itt.cCaption != null) {
							ebEntity.carditemname = itt.cCaption;
						}
						if (itt.cShowCaption != null) {
							ebEntity.cardformula1 = itt.cShowCaption;
						}
						if (itt.iTabIndex != null) {
							ebEntity.tabindex = Convert.ToInt32(itt.iTabIndex);
						}
						if (itt.bShowIt != null) {
							ebEntity.showit = Convert.ToBoolean(itt.bShowIt);
						}
						if (itt.iFieldType != null) {
							ebEntity.fieldtype = Convert.ToInt32(itt.iFieldType);
						}
						if (itt.cControlType != null) {
                            // 针对  订单表体里面有几个Input的类型是参照，所以要判断
                            ebEntity.realControlType = itt.cControlType; //保存真实的控件类型
							if (itt.cControlType.ToLower() == "refer") {
								ebEntity.refertype = 1;
							} else {
								ebEntity.refertype = 0;
								// Body rows map date and datetime pickers to 5, number input to 4
								// and time picker to 7; there is no cmbox case here, so a combo
								// box keeps its iFieldType.
								if (itt.cControlType.ToLower() == "datepicker" || itt.cControlType.ToLower() == "datetimepicker")
									ebEntity.fieldtype = 5;
								else if (itt.cControlType.ToLower() == "inputnumber")
									ebEntity.fieldtype = 4;
								else if (itt.cControlType.ToLower() == "timepicker")
									ebEntity.fieldtype = 7;
							}
						}
					if(itt.bCanModify != null) {
							ebEntity.canmodify = Convert.ToBoolean(itt.bCanModify);
						}
					if(itt.iMaxLength != null) {
							ebEntity.maxlength = Convert.ToInt32(itt.iMaxLength);
						}
					if(itt.iMaxShowLen != null) {
							ebEntity.maxshowlen = Convert.ToInt32(itt.iMaxShowLen);
						}
					if(itt.iNumPoint != null) {
							ebEntity.numpoint = Convert.ToInt32(itt.iNumPoint);
						}
						if (itt.bIsNull != null) {
							ebEntity.isnull = Convert.ToBoolean(itt.bIsNull);
						}
						if (itt.isDeleted != null) {
							ebEntity.candelete = Convert.ToInt32(itt.isDeleted);
						}
						// Here width comes from iMaxLength, while colWidth below comes from
						// iColWidth.
						if (itt.iMaxLength != null) {
							ebEntity.width = Convert.ToInt32(itt.iMaxLength);
						}
						if (itt.bEnum != null) {
							ebEntity.isenum = Convert.ToBoolean(itt.bEnum);
						}
						if (itt.cEnumString != null) {
							ebEntity.enumtypestring = itt.cEnumString;
						}
						if (itt.cEnumType != null) {
							ebEntity.enumtype = itt.cEnumType;
						}
						if (itt.bNeedSum != null) {
							if (itt.bNeedSum == "true") {
								ebEntity.needsum = 1;
							} else {
								ebEntity.needsum = 0;
							}
						}
						if (itt.cRefType != null) {
							ebEntity.refid = itt.cRefType;
						}
						if (itt.iBillTplGroupId != null) {
							// The condition tests the control's iBillTplGroupId, but the value
							// written is the inner container's groupId, so every control in one
							// inner container gets the same group id.
							ebEntity.groupid = Convert.ToInt32(itm.groupId);
						}
						if (itt.cFormatData != null) {
							ebEntity.formatdata = itt.cFormatData;
						}
						if (itt.bMustSelect != null) {
							ebEntity.cannotselect = Convert.ToBoolean(itt.bMustSelect);
						}
						if (itt.bSplit != null) {
							ebEntity.formatchar = itt.bSplit;
						}
						if (itt.iColWidth != null) {
							ebEntity.colWidth = Convert.ToInt32(itt.iColWidth);
						}
						if (itt.iOrder != null) {
							ebEntity.Order = Convert.ToInt32(itt.iOrder);
						}
						if (itt.cRefRetId != null) {
							ebEntity.cRefretId = itt.cRefRetId;
						}
						if (itt.bSelfDefine != null) {
							ebEntity.bSelfDefine = PubFuncVoucher.ConvertToBoolean(itt.bSelfDefine);
						}
						if (itt.refReturn != null) {
							ebEntity.refReturn = itt.refReturn;
						}
						ebEntities.Add(ebEntity);
					}
				}
			}
			return ebEntities;
		}

		/// <summary>
		/// 表头
		/// </summary>
		private List<EbVoucherEntity> EcModelEntitiesToEbEntities() {
			// Flat mapping with one row per field of EcModelEntity and no container nesting;
			// GroupName comes from each field's cTplGroupName instead of a container name.
			string billNo = GetModelBillNo();
			string billId = GetModelBillId();
			List<EbVoucherEntity> ebEntities = new List<EbVoucherEntity>();
			foreach (var itm in EcModelEntity.fields) {
				EbVoucherEntity ebEntity = new EbVoucherEntity();
				if (itm.cTplGroupName != null) {
					ebEntity.GroupName = itm.cTplGroupName;
				}
				if (billNo != null) {
					ebEntity.cardnum = billNo;
				}
				if (billId != null) {
					ebEntity.vt_id = Convert.ToInt32(billId);
				}
				if (EcModelEntity.cCode != null) {
					ebEntity.cardsection = EcModelEntity.cCode;
				}
				if (itm.cItemName != null) {
					ebEntity.fieldname = itm.cItemName;
				}
				if (itm.cCaption != null) {
					ebEntity.carditemname = itm.cCaption;
				}
				if (itm.cShowCaption != null) {
					ebEntity.cardformula1 = itm.cShowCaption;
				}
				if (itm.bShowIt != null) {
					ebEntity.showit = Convert.ToBoolean(itm.bShowIt);
				}
				if (itm.iFieldType != null) {
					ebEntity.fieldtype = Convert.ToInt32(itm.iFieldType);
				}
				// The model header does not set realControlType and knows only datepicker,
				// inputnumber and timepicker, so a DateTimePicker or cmbox keeps its iFieldType.
				if (itm.cControlType != null) {
					if (itm.cControlType.ToLower() == "refer") {
						ebEntity.refertype = 1;
					} else {
						ebEntity.refertype = 0;
						if (itm.cControlType.ToLower() == "datepicker")
							ebEntity.fieldtype = 5;
						else if (itm.cControlType.ToLower() == "inputnumber")
							ebEntity.fieldtype = 4;
						else if (itm.cControlType.ToLower() == "timepicker")
							ebEntity.fieldtype = 7;
					}
				}
				if (itm.bCanModify != null) {
					ebEntity.canmodify = Convert.ToBoolean(itm.bCanModify);
				}
				if (itm.iMaxLength != null) {
					ebEntity.maxlength = Convert.ToInt32(itm.iMaxLength);
				}
				if (itm.iMaxShowLen != null) {
					ebEntity.maxshowlen = Convert.ToInt32(itm.iMaxShowLen);
				}
				// Model fields map no iTabIndex, iNumPoint, isDeleted or refReturn, so tabindex,
				// numpoint, candelete and refReturn keep the values a new EbVoucherEntity starts
				// with.
				if (itm.bIsNull != null) {
					ebEntity.isnull = Convert.ToBoolean(itm.bIsNull);
				}
				// Both width and colWidth take iColWidth in the model header.
				if (itm.iColWidth != null) {
					ebEntity.width = Convert.ToInt32(itm.iColWidth);
				}
				if (itm.bEnum != null) {
					ebEntity.isenum = Convert.ToBoolean(itm.bEnum);
				}
				if (itm.cEnumString != null) {
					ebEntity.enumtypestring = itm.cEnumString;
				}
				if (itm.cEnumType != null) {
					ebEntity.enumtype = itm.cEnumType;
				}
				if (itm.bNeedSum != null) {
					if (itm.bNeedSum == "true") {
						ebEntity.needsum = 1;
					} else {
						ebEntity.needsum = 0;
					}
				}
				if (itm.cRefType != null) {
					ebEntity.refid = itm.cRefType;
				}
				if (itm.iBillTplGroupId != null) {
					ebEntity.groupid = Convert.ToInt32(itm.iBillTplGroupId);
				}
				if (itm.cFormatData != null) {
					ebEntity.formatdata = itm.cFormatData;
				}
				if (itm.bMustSelect != null) {
					ebEntity.cannotselect = Convert.ToBoolean(itm.bMustSelect);
				}
				if (itm.bSplit != null) {
					ebEntity.formatchar = itm.bSplit;
				}
				if (itm.iColWidth != null) {
					ebEntity.colWidth = Convert.ToInt32(itm.iColWidth);
				}
				if (itm.iOrder != null) {
					ebEntity.Order = Convert.ToInt32(itm.iOrder);
				}
				if (itm.cRefRetId != null) {
					ebEntity.cRefretId = itm.cRefRetId;
				}
				if (itm.bSelfDefine != null) {
					ebEntity.bSelfDefine = PubFuncVoucher.ConvertToBoolean(itm.bSelfDefine);
				}
				ebEntities.Add(ebEntity);
			}
			return ebEntities;
		}
		/// <summary>
		/// 表体
		/// </summary>
		private List<EbVoucherEntity> EcModelEntitiesToEbBody() {
			// Same field-by-field mapping as the model header, but over EcModelEntityBody and its
			// cCode; unlike the header, it records realControlType.
			string billNo = GetModelBillNo();
			string billId = GetModelBillId();
			List<EbVoucherEntity> ebEntities = new List<EbVoucherEntity>();
			foreach (var itm in EcModelEntityBody.fields) {
				EbVoucherEntity ebEntity = new EbVoucherEntity();
				if (itm.cTplGroupName != null) {
					ebEntity.GroupName = itm.cTplGroupName;
				}
				if (billNo != null) {
					ebEntity.cardnum = billNo;
				}
				if (billId != null) {
					ebEntity.vt_id = Convert.ToInt32(billId);
				}
				if (EcModelEntityBody.cCode != null) {
					ebEntity.cardsection = EcModelEntityBody.cCode;
				}
				if (itm.cItemName != null) {
					ebEntity.fieldname = itm.cItemName;
				}
				if (itm.cCaption != null) {
					ebEntity.carditemname = itm.cCaption;
				}
				if (itm.cShowCaption != null) {
					ebEntity.cardformula1 = itm.cShowCaption;
				}
				if (itm.bShowIt != null) {
					ebEntity.showit = Convert.ToBoolean(itm.bShowIt);
				}
				if (itm.iFieldType != null) {
					ebEntity.fieldtype = Convert.ToInt32(itm.iFieldType);
				}
				if (itm.cControlType != null) {
                    ebEntity.realControlType = itm.cControlType; //保存真实的控件类型
					if (itm.cControlType.ToLower() == "refer") {
						ebEntity.refertype = 1;
					} else {
						ebEntity.refertype = 0;
						if (itm.cControlType.ToLower() == "datepicker")
							ebEntity.fieldtype = 5;
						else if (itm.cControlType.ToLower() == "inputnumber")
							ebEntity.fieldtype = 4;
						else if (itm.cControlType.ToLower() == "timepicker")
							ebEntity.fieldtype = 7;
					}
				}
				if (itm.bCanModify != null) {
					ebEntity.canmodify = Convert.ToBoolean(itm.bCanModify);
				}
				if (itm.iMaxLength != null) {
					ebEntity.maxlength = Convert.ToInt32(itm.iMaxLength);
				}
				if (itm.iMaxShowLen != null) {
					ebEntity.maxshowlen = Convert.ToInt32(itm.iMaxShowLen);
				}
				if (itm.bIsNull != null) {
					ebEntity.isnull = Convert.ToBoolean(itm.bIsNull);
				}
				// width takes iMaxLength here, as in the layout body mappings.
				if (itm.iMaxLength != null) {
					ebEntity.width = Convert.ToInt32(itm.iMaxLength);
				}
				if (itm.bEnum != null) {
					ebEntity.isenum = Convert.ToBoolean(itm.bEnum);
				}
				if (itm.cEnumString != null) {
					ebEntity.enumtypestring = itm.cEnumString;
				}
				if (itm.cEnumType != null) {
					ebEntity.enumtype = itm.cEnumType;
				}
				if (itm.bNeedSum != null) {
					if (itm.bNeedSum == "true") {
						ebEntity.needsum = 1;
					} else {
						ebEntity.needsum = 0;
					}
				}
				if (itm.cRefType != null) {
					ebEntity.refid = itm.cRefType;
				}
				if (itm.iBillTplGroupId != null) {
					ebEntity.groupid = Convert.ToInt32(itm.iBillTplGroupId);
				}
				if (itm.cFormatData != null) {
					ebEntity.formatdata = itm.cFormatData;
				}
				if (itm.bMustSelect != null) {
					ebEntity.cannotselect = Convert.ToBoolean(itm.bMustSelect);
				}
				if (itm.bSplit != null) {
					ebEntity.formatchar = itm.bSplit;
				}
				if (itm.iColWidth != null) {
					ebEntity.colWidth = Convert.ToInt32(itm.iColWidth);
				}
				if (itm.iOrder != null) {
					ebEntity.Order = Convert.ToInt32(itm.iOrder);
				}
				if (itm.cRefRetId != null) {
					ebEntity.cRefretId = itm.cRefRetId;
				}
				if (itm.bSelfDefine != null) {
					ebEntity.bSelfDefine = PubFuncVoucher.ConvertToBoolean(itm.bSelfDefine);
				}
				ebEntities.Add(ebEntity);
			}
			return ebEntities;
		}
		/// <summary>
		/// 获取映射后的数据 退货单表头
		/// </summary>
		public DataTable GetRefundVoucherEntity() {
			// The refund header accepts any of three group codes, and with no break the last
			// matching container in document order wins. The section is deserialized into the
			// body-shaped EcEntityBody because RefundEntitiesToEbEntities walks the three-level
			// layout for both the refund header and the refund body.
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			var controls = jo["data"]["viewApplication"]["view"]["containers"];

			//遍历container
			foreach (var item in controls) {
				JObject itDic = JObject.Parse(item.ToString());
				if (itDic.Property("containers") == null) {
					continue;
				} else {
					foreach (var itm in item["containers"]) {
						if (itm["cGroupCode"].ToString() == "ec_refundsource_head_page" || itm["cGroupCode"].ToString() == "ec_refundorder_head_page" || itm["cGroupCode"].ToString() == "ec_refundorderJD_head_page") {
							jsonHead = itm.ToString();
						}
					}
				}
			}
			// Overwrites EcEntityBody, replacing whatever GetVoucherBody or an earlier refund call
			// left there.
			EcEntityBody = JsonConvert.DeserializeObject<EcVoucherEntityBody>(jsonHead);
			dt = ListMapTable.ListToTable(RefundEntitiesToEbEntities());
			return dt;
		}
		/// <summary>
		/// 获取映射后的数据 退货单表体
		/// </summary>
		public DataTable GetRefundVoucherBodyEntity() {
			// Same search as the refund header with the three body group codes; EcEntityBody ends
			// up holding whichever refund section was read last.
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			var controls = jo["data"]["viewApplication"]["view"]["containers"];
			foreach (var item in controls) {
				JObject itDic = JObject.Parse(item.ToString());
				if (itDic.Property("containers") == null) {
					continue;
				} else {
					foreach (var itm in item["containers"]) {
						if (itm["cGroupCode"].ToString() == "ec_refundsource_body_page" || itm["cGroupCode"].ToString() == "ec_refundorder_body_page" || itm["cGroupCode"].ToString() == "ec_refundorderJD_body_page") {
							jsonHead = itm.ToString();
						}
					}
				}
			}
			EcEntityBody = JsonConvert.DeserializeObject<EcVoucherEntityBody>(jsonHead);
			// Refund header and body share one converter; only the deserialized section differs.
			dt = ListMapTable.ListToTable(RefundEntitiesToEbEntities());
			return dt;
		}
		/// <summary>
		/// 退货单表头表体
		/// </summary>
		private List<EbVoucherEntity> RefundEntitiesToEbEntities() {
			// Same three-level walk as EcEntitiesToEbBody, but self-contained: cardsection comes
			// from EcEntityBody.cGroupCode, so no earlier header call is needed, and it has the
			// cmbox-to-10 case that the trade body mapping lacks.
			string billNo = GetBillNo();
			string billId = GetBillId();
			List<EbVoucherEntity> ebEntities = new List<EbVoucherEntity>();
			foreach (var item in EcEntityBody.containers) {
				if (item.containers == null) {
					continue;
				}
				foreach (var itm in item.containers) {
					if (itm.controls == null) {
						continue;
					}
					foreach (var itt in itm.controls) {
						EbVoucherEntity ebEntity = new EbVoucherEntity();
						if (item.cName != null) {
							ebEntity.GroupName = itm.cName;
						}
						if (billNo != null) {
							ebEntity.cardnum = billNo;
						}
						if (billId != null) {
							ebEntity.vt_id = Convert.ToInt32(billId);
						}
						// For the refund header this is the matched group code, for example
						// ec_refundorder_head_page.
						if (EcEntityBody.cGroupCode != null) {
							ebEntity.cardsection = EcEntityBody.cGroupCode;
						}
						if (itt.cFieldName != null) {
							ebEntity.fieldname = itt.cName;
						}
						if (itt.cCaption != null) {
							ebEntity.carditemname = itt.cCaption;
						}
						if (itt.cShowCaption != null) {
							ebEntity.cardformula1 = itt.cShowCaption;
						}
						if (itt.iTabIndex != null) {
							ebEntity.tabindex = Convert.ToInt32(itt.iTabIndex);
						}
						if (itt.bShowIt != null) {
							ebEntity.showit = Convert.ToBoolean(itt.bShowIt);
						}
						if (itt.iFieldType != null) {
							ebEntity.fieldtype = Convert.ToInt32(itt.iFieldType);
						}
						if (itt.cControlType != null) {
							ebEntity.realControlType = itt.cControlType; //保存真实的控件类型
							if (itt.cControlType.ToLower() == "refer" ) {
								ebEntity.refertype = 1;
							} else {
								ebEntity.refertype = 0;
								if (itt.cControlType.ToLower() == "datepicker" || itt.cControlType.ToLower() == "datetimepicker")
									ebEntity.fieldtype = 5;
								if (itt.cControlType.ToLower() == "timepicker")
									ebEntity.fieldtype = 7;
								else if (itt.cControlType.ToLower() == "inputnumber")
									ebEntity.fieldtype = 4;
								else if (itt.cControlType.ToLower() == "cmbox") {
									ebEntity.fieldtype = 10; //下拉框 使用枚举  10
								}
							}
						}
						if (itt.bCanModify != null) {
							ebEntity.canmodify = Convert.ToBoolean(itt.bCanModify);
						}
						if (itt.iMaxLength != null) {
							ebEntity.maxlength = Convert.ToInt32(itt.iMaxLength);
						}
						if (itt.iMaxShowLen != null) {
							ebEntity.maxshowlen = Convert.ToInt32(itt.iMaxShowLen);
						}
						if (itt.iNumPoint != null) {
							ebEntity.numpoint = Convert.ToInt32(itt.iNumPoint);
						}
						if (itt.bIsNull != null) {
							ebEntity.isnull = Convert.ToBoolean(itt.bIsNull);
						}
						if (itt.isDeleted != null) {
							ebEntity.candelete = Convert.ToInt32(itt.isDeleted);
						}
						if (itt.iMaxLength != null) {
							ebEntity.width = Convert.ToInt32(itt.iMaxLength);
						}
						if (itt.bEnum != null) {
							ebEntity.isenum = Convert.ToBoolean(itt.bEnum);
						}
						if (itt.cEnumString != null) {
							ebEntity.enumtypestring = itt.cEnumString;
						}
						if (itt.cEnumType != null) {
							ebEntity.enumtype = itt.cEnumType;
						}
						if (itt.bNeedSum != null) {
							if (itt.bNeedSum == "true") {
								ebEntity.needsum = 1;
							} else {
								ebEntity.needsum = 0;
							}
						}
						if (itt.cRefType != null) {
							ebEntity.refid = itt.cRefType;
						}
						if (itt.iBillTplGroupId != null) {
							// As in the trade body, all controls of one inner container share that
							// container's groupId.
							ebEntity.groupid = Convert.ToInt32(itm.groupId);
						}
						if (itt.cFormatData != null) {
							ebEntity.formatdata = itt.cFormatData;
						}
						if (itt.bMustSelect != null) {
							ebEntity.cannotselect = Convert.ToBoolean(itt.bMustSelect);
						}
						if (itt.bSplit != null) {
							ebEntity.formatchar = itt.bSplit;
						}
						if (itt.iColWidth != null) {
							ebEntity.colWidth = Convert.ToInt32(itt.iColWidth);
						}
						if (itt.iOrder != null) {
							ebEntity.Order = Convert.ToInt32(itt.iOrder);
						}
						if (itt.cRefRetId != null) {
							ebEntity.cRefretId = itt.cRefRetId;
						}
						if (itt.bSelfDefine != null) {
							ebEntity.bSelfDefine = PubFuncVoucher.ConvertToBoolean(itt.bSelfDefine);
						}
						if (itt.refReturn != null) {
							ebEntity.refReturn = itt.refReturn;
						}
						ebEntities.Add(ebEntity);
					}
				}
			}
			return ebEntities;
		}



		/// <summary>
		/// 获取映射后的数据 退货单表头 Model
		/// </summary>
		public DataTable GetModelRefundVoucherEntity() {
			// Takes the first entity whose cDataSourceName names either the refund source header
			// or the refund order header; the null checks let entities without that key be skipped
			// instead of throwing.
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			var entities = jo["data"]["viewmodel"]["entities"];
			//遍历entities
			foreach (var item in entities) {
				if (item["cDataSourceName"] != null && item["cDataSourceName"].ToString() == "ec.ec_refundsource.RefundSource") {
					jsonHead = item.ToString();
					break;
				} else if (item["cDataSourceName"] != null && item["cDataSourceName"].ToString() == "ec.ec_refundorder.RefundOrder") {
					jsonHead = item.ToString();
					break;
				}
			}
			//把json数据格式的数据 映射到 actionModel


			EcModelEntity = JsonConvert.DeserializeObject<EcVouchModelTrade>(jsonHead);


			// Refund model rows use the same converter as the trade order model header and
			// overwrite EcModelEntity.
			dt = ListMapTable.ListToTable(EcModelEntitiesToEbEntities());
			return dt;
		}

		/// <summary>
		/// 获取映射后的数据 退货单表体 Model
		/// </summary>
		public DataTable GetModelRefundVoucherBody() {
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			var entities = jo["data"]["viewmodel"]["entities"];
			foreach (var item in entities) {
				// Same first-match rule for the two refund detail entities; the result overwrites
				// EcModelEntityBody.
				if (item["cDataSourceName"] != null && item["cDataSourceName"].ToString() == "ec.ec_refundsource.RefundSourceDetail") {
					jsonHead = item.ToString();
					break;
				} else if (item["cDataSourceName"] != null && item["cDataSourceName"].ToString() == "ec.ec_refundorder.RefundOrderDetail") {
					jsonHead = item.ToString();
					break;
				}
			}
			//把json数据格式的数据 映射到 actionModel
			EcModelEntityBody = JsonConvert.DeserializeObject<EcVouchModelOrder>(jsonHead);
			dt = ListMapTable.ListToTable(EcModelEntitiesToEbBody());
			return dt;
		}

		/// <summary>
		/// 获取映射后的数据 验货表头
		/// </summary>
		public DataTable GetVoucherEntityForFrmSInspection() {
			// Merges the header and body inspection control arrays into one JSON array and
			// converts it with JsonHelper instead of the typed mapping. Matching uses cCode rather
			// than cGroupCode, so every inner container must have cCode or ToString throws.
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			string jsonBody = string.Empty;
			var controls = jo["data"]["viewApplication"]["view"]["containers"];

			//遍历container
			foreach (var item in controls) {
				JObject itDic = JObject.Parse(item.ToString());
				if (itDic.Property("containers") == null) {
					continue;
				} else {
					foreach (var itm in item["containers"]) {
						if (itm["cCode"].ToString() == "ec_tradeorder_sinspectionh") {//验货表头
							// Only the controls array is kept, as indented JSON text; later
							// matches overwrite earlier ones.
							jsonHead = itm["controls"].ToString();
						}
						if (itm["cCode"].ToString() == "ec_tradeorder_sinspectionb") {//验货表体
							jsonBody = itm["controls"].ToString();
						}
					}
				}
			}
			// Splices the two arrays as text. Dropping the last two characters of the head array
			// removes its closing bracket and the line-break character before it. Dropping the
			// first character of the body array removes its opening bracket. The comma then joins
			// them into one array, with head controls first and body controls after. If either
			// section was not found its string is empty, and Substring throws
			// ArgumentOutOfRangeException.
			jsonHead = jsonHead.Substring(0, jsonHead.Length - 2) + "," + jsonBody.Substring(1, jsonBody.Length - 1);
			// The merged array becomes the value of a controls property.
			jsonHead = "{\"controls\":" + jsonHead + "}";

			//把json数据格式的数据 映射到我们的actionModel
			var ds = JsonHelper.GetJsonToDataSet(jsonHead);

			// Only the first table of the resulting DataSet is returned; if the conversion
			// produced no table, indexing throws.
			dt = ds.Tables[0];
			return dt;
		}
		/// <summary>
		/// 获取映射后的数据 验货表头
		/// </summary>
		public DataTable GetVoucherEntityForFrmInspectionHead() {
			// Takes the controls of the ec_tradeorder_head group and puts one extra non-editable
			// control named result in front of them before converting to a table.
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			var controls = jo["data"]["viewApplication"]["view"]["containers"];

			//遍历container
			foreach (var item in controls) {
				JObject itDic = JObject.Parse(item.ToString());
				if (itDic.Property("containers") == null) {
					continue;
				} else {
					foreach (var itm in item["containers"]) {
						if (itm["cGroupCode"].ToString() == "ec_tradeorder_head") {
							jsonHead = itm["controls"].ToString();
						}
					}
				}
			}
			// The literal opens the array and ends with a comma after its single object, so it
			// must be followed by the remaining elements without their opening bracket; bCanModify
			// false and bShowIt true make it a visible, read-only field.
			string result = @"[{""cItemName"": ""result"",""cCaption"": ""操作异常信息"",""cShowCaption"": ""操作异常信息"",""iMaxLength"": 255,""iFieldType"": 1,""bEnum"": false,""bMustSelect"": true,""bHidden"": false,""bSplit"": false,""bExtend"": false,""bCanModify"": false,""iMaxShowLen"": 255,""iColWidth"": 150,""iAlign"": 1,""bNeedSum"": false,""bShowIt"": true,""bFilter"": true,""bIsNull"": false,""bPrintCaption"": true,""bJointQuery"": false,""bPrintUpCase"": false,""bSelfDefine"": false,""cControlType"": ""Input"",""iOrder"": 4,""bMain"": true,""id"": 1004994906,""bVmExclude"": 0,""iBillTplGroupId"": 75105258,""iBillId"": 1002070484,""iBillEntityId"": 3438572,""iTplId"": 2116826,""cSubId"": ""EC"",""iSystem"": 1,""cName"": ""result"",""cFieldName"": ""result"",""authLevel"": 3,""cDataSourceName"": ""ec.ec_tradeorder.TradeOrder"",""enterDirection"": 4,""bShowZero"": true},";
			// Removes only the leading bracket; if no head group matched, jsonHead is empty and
			// Substring(1, -1) throws ArgumentOutOfRangeException.
			jsonHead = jsonHead.Substring(1, jsonHead.Length - 1);
			// Gives {"controls":[result control, original head controls...]}, so the result field
			// becomes the first row.
			jsonHead = "{\"controls\":" + result + jsonHead + "}";
			//把json数据格式的数据 映射到我们的actionModel
			var ds = JsonHelper.GetJsonToDataSet(jsonHead);

			dt = ds.Tables[0];
			return dt;
		}
		/// <summary>
		///  获取映射后的数据 验货表体
		/// </summary>
		public DataTable GetVoucherBodyForFrmInspectionBody() {
			// Unlike the other layout searches, this one looks only at top-level containers and
			// matches their own cGroupCode against ec_tradeorder_body_page_base_data; items
			// without cGroupCode are skipped.
			DataTable dt = new DataTable();
			string jsonHead = string.Empty;
			var controls = jo["data"]["viewApplication"]["view"]["containers"];

			//遍历container
			foreach (var item in controls) {
				JObject itDic = JObject.Parse(item.ToString());
				if (itDic.Property("cGroupCode") == null) {
					continue;
				} else {
					if (item["cGroupCode"].ToString() == "ec_tradeorder_body_page_base_data") {
						jsonHead = item["controls"].ToString();
					}
				}
			}
			// Strips the opening bracket so the literal below, which opens the array itself, can
			// be prefixed; if no group matched, the string is empty and Substring throws.
			jsonHead = jsonHead.Substring(1, jsonHead.Length - 1);

			// An editable quantity control (bCanModify true, bIsNull true) whose cName and
			// cFieldName are inspectionNum, placed first among the body controls.
			string result = @"[{
                ""cItemName"": ""num"",
                ""cCaption"": ""验货数量"",
                ""cShowCaption"": ""验货数量"",
                ""iMaxLength"": 255,
                ""iFieldType"": 1,
                ""bEnum"": false,
                ""bMustSelect"": true,
                ""bHidden"": false,
                ""bSplit"": false,
                ""bExtend"": false,
                ""bCanModify"": true,
                ""iMaxShowLen"": 255,
                ""iColWidth"": 150,
                ""iAlign"": 1,
                ""bNeedSum"": false,
                ""bShowIt"": true,
                ""bFilter"": true,
                ""bIsNull"": true,
                ""bPrintCaption"": true,
                ""bJointQuery"": false,
                ""bPrintUpCase"": false,
                ""bSelfDefine"": false,
                ""cControlType"": ""Input"",
                ""iOrder"": 188,
                ""bMain"": false,
                ""id"": 1004626515,
                ""bVmExclude"": 0,
                ""iBillTplGroupId"": 75079733,
                ""iBillId"": 1002067478,
                ""iBillEntityId"": 3428909,
                ""iTplId"": 2113820,
                ""cSubId"": ""EC"",
                ""iSystem"": 1,
                ""cName"": ""inspectionNum"",
                ""cFieldName"": ""inspectionNum"",
                ""authLevel"": 3,
                ""cDataSourceName"": ""ec.ec_tradeorder.TradeOrderDetail"",
                ""enterDirection"": 4,
                ""bShowZero"": true
            },";
			// Same assembly as the inspection header: the literal's object comes first, then the
			// original body controls.
			jsonHead = "{\"controls\":" + result + jsonHead + "}";
			//把json数据格式的数据 映射到我们的actionModel
			var ds = JsonHelper.GetJsonToDataSet(jsonHead);

			dt = ds.Tables[0];
			// Adds an Int32 column named inspectionNum after conversion, and existing rows get
			// DBNull in it; the call throws DuplicateNameException if the converted table already
			// has a column of that name.
			dt.Columns.Add("inspectionNum", typeof(System.Int32));
			return dt;
		}

	}

}
