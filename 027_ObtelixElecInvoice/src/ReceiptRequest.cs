/*
 * Plain property containers with no logic. ReceiptRequest holds connection and template settings,
 * while GeneratePdfFile and ResultMsg shape a template-fill request and its reply. QSRequest nests
 * an initiator, files, signers with their seal placements, and CCInfos entries. Every property is
 * publicly settable with no validation, and unset members keep their defaults, so lists stay null
 * rather than empty.
 */
using System;
using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    public class ReceiptRequest
    {
        public string NWCode { get; set; }
        public string projectID { get; set; }
        public string projectKEY { get; set; }
        public string redirectUrl { get; set; }
        public string serverHost { get; set; }
        public string senderID { get; set; }
        public string accountID { get; set; }
        public string departID { get; set; }
        public string notifyUrl { get; set; }
        public string signType { get; set; }
        public string AccountUniqueId { get; set; }
        public string Sealid { get; set; }
        public string Certid { get; set; }

        //契约锁配置项
        public string templateID { get; set; }
        public string templateData { get; set; }
    }

    public class ContentsControlOne
    {
        public string contentValue { get; set; }
        public string contentCode { get; set; }
        public string contentId { get; set; }
    }

    public class GeneratePdfFile
    {
        public string templateId { get; set; }
        public string fileName { get; set; }
        /// <summary>
        /// Left null until assigned; each entry pairs a contentValue with a contentCode and a
        /// contentId.
        /// </summary>
        public List<ContentsControlOne> contentsControl { get; set; }
    }

    public class ResultMsg
    {
        /// <summary>
        /// Defaults to 0 when unset; nothing in this class attaches meaning to particular codes.
        /// </summary>
        public int code { get; set; }
        public string message { get; set; }
        public ResultData data { get; set; }
    }

    public class ResultData
    {
        public string fileName { get; set; }
        public string templateId { get; set; }
        /// <summary>
        /// Carries a fileKey, the same field name used by SealInfos and SignFiles, though no code
        /// here links these values together.
        /// </summary>
        public string fileKey { get; set; }
        public string pdfPreviewUrl { get; set; }
    }

    //新建合同相关实体
    public class CCInfos
    {
        public string userCode { get; set; }
        public int userType { get; set; }
        public string organizationCode { get; set; }
    }
    public class SealInfos
    {
        public string fileKey { get; set; }
        /// <summary>
        /// Null until assigned; each SignConfigs gives a pageNo, a decimal posX/posY position and a
        /// width for one placement of its sealId.
        /// </summary>
        public List<SignConfigs> signConfigs { get; set; }
    }
    public class SignConfigs
    {
        public string edgeScope { get; set; }
        public string pageNo { get; set; }
        public decimal posX { get; set; }
        public decimal posY { get; set; }
        public string sealId { get; set; }
        public string signType { get; set; }
        public string signatureType { get; set; }
        public int width { get; set; }
    }
    public class SignerInfos
    {
        public string userCode { get; set; }
        public int userType { get; set; }
        public string organizationCode { get; set; }
        /// <summary>
        /// Defaults to false when not set, just as signNode and signMode default to 0.
        /// </summary>
        public Boolean autoSign { get; set; }
        public int signNode { get; set; }
        public int signMode { get; set; }

        public List<SealInfos> sealInfos { get; set; }
    }
    public class SignFiles
    {
        public string fileKey { get; set; }
        public int fileOrder { get; set; }
    }
    public class InitiatorInfo
    {
        public string userCode { get; set; }
        public int userType { get; set; }
        public string organizationCode { get; set; }
    }
    public class QSRequest
    {
        public string subject { get; set; }
        public string businessTypeCode { get; set; }
        public InitiatorInfo initiatorInfo { get; set; }
        public List<SignFiles> signFiles { get; set; }
        public List<SignerInfos> signerInfos { get; set; }
        /// <summary>
        /// Unlike the other members, this property is capitalised and shares its name with its
        /// element type, CCInfos.
        /// </summary>
        public List<CCInfos> CCInfos { get; set; }
    }
}
