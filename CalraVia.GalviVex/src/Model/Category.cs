using System.Collections.Generic;
using CalraVia.GalviVex.Localization;
using CalraVia.Core.Misc;
using System;


namespace CalraVia.GalviVex.Model
{
    internal class Category
    {
        #region Properties

        /// <summary>
        /// NetworkId
        /// </summary>
        internal string Nid { get; set; }

        /// <summary>
        /// Category Id
        /// </summary>
        internal string Cid { get; set; }

        /// <summary>
        /// Category Tag
        /// </summary>
        internal string Tag { get; set; }

        /// <summary>
        /// Indica se La Categoria è una root
        /// </summary>
        internal bool IsRoot { get; set; }

        /// <summary>
        /// Indica se il tag deve essere localizzato o meno
        /// </summary>
        internal bool LocalizeTag { get; set; }

        /// <summary>
        /// Elenco delle categorie figlie
        /// </summary>
        internal List<string> ChildCategoriesId { get; set; }

        /// <summary>
        /// Elenco dei parametri figli
        /// </summary>
        internal List<string> ChildParametersId { get; set; }

        /// <summary>
        /// Id della categoria padre
        /// </summary>
        internal string IdFather { get; set; }

        /// <summary>
        /// Descrizione della categoria.
        /// </summary>
        internal string TagComm { get; set; }

        /// <summary>
        /// Ordine della categoria nella lista
        /// </summary>
        internal int Order { get; set; }
        
        /// <summary>
        /// Indica se la categoria è visibile o meno
        /// </summary>
        internal bool Visible { get; set; }

        #endregion

        #region Internal members

        /// <summary>
        /// Constructor
        /// </summary>
        internal Category()
        {
            // Every string starts empty rather than null and a new category is visible, so readers
            // can use these fields before they are assigned.
            Cid = String.Empty;
            Tag = String.Empty;
            TagComm = String.Empty;
            IdFather = String.Empty;
            IsRoot = false;
            Nid = String.Empty;
            Visible = true;

            // The lists are created here so the Add methods never meet null; duplicates are not
            // filtered.
            ChildCategoriesId = new List<string>();
            ChildParametersId = new List<string>();
        }

        /// <summary>
        /// Add a child category
        /// </summary>
        /// <param name="categoryId">category id</param>
        internal void AddChildCategoryId(string categoryId)
        {
            ChildCategoriesId.Add(categoryId);
        }

        /// <summary>
        /// Add a child parameter
        /// </summary>
        /// <param name="parameterId">parameter id</param>
        internal void AddChildParameterId(string parameterId)
        {
            ChildParametersId.Add(parameterId);
        }

        /// <summary>
        /// Get the description of the category.
        /// If the tag need to be localized, try to localize it
        /// </summary>
        /// <returns>string which represents the tag</returns>
        internal string GetDescription()
        {
            // A tag set through SetUnlocalizedTag is returned as is even when LocalizeTag is true,
            // so a user-given name is never looked up as a resource key.
            if (!LocalizeTag || _isTagUnLocalized)
            {
                return Tag;
            }
            else
            {
                return Localize.GetString(Tag);
            }
        }

        /// <summary>
        /// Get tag comment 
        /// </summary>
        /// <returns>tag comment</returns> 
        internal string GetComment()
        {
            // The comment has no unlocalized override: once LocalizeTag is true, TagComm is always
            // passed to Localize, even after SetUnlocalizedTag.
            if (!LocalizeTag)
            {
                return TagComm;
            }
            else
            {
                return Localize.GetString(TagComm);
            }
        }

        /// <summary>
        /// Clone a category
        /// </summary>
        /// <param name="cidGenerator">Category Generator</param>
        /// <param name="nid">network id</param>
        /// <returns>cloned category</returns>
        internal Category Clone(IDGenerator cidGenerator, string nid)
        {
            // The clone gets a fresh Cid from the generator and the target network id, but
            // IdFather and both child lists are left at their constructor defaults, so the caller
            // must relink parent and children in the new network.
            return new Category()
            {
                Cid = cidGenerator.GetNextId(this.Cid),
                Order = this.Order,
                Visible = this.Visible,
                Tag = this.Tag,
                TagComm = this.TagComm,
                IsRoot = this.IsRoot,
                LocalizeTag = this.LocalizeTag,
                _isTagUnLocalized = this._isTagUnLocalized,
                Nid = nid
            };
        }

        /// <summary>
        /// Set the tag as unlocalize
        /// </summary>
        /// <param name="tag">ttag</param>
        internal void SetUnlocalizedTag(String tag)
        {
            // The flag is set before the tag and is never reset, so later writes to Tag stay
            // unlocalized.
            _isTagUnLocalized = true;
            Tag = tag;
        }

        #endregion

        private bool _isTagUnLocalized;
    }
}
