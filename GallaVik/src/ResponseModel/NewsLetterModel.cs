/*
 * Newsletter and menu listings. NewsLetter and Menu share the same fields, including month and
 * year choice lists, and NewsletterMenuResponseModel returns both lists with a status string.
 * Month and Year are key and text pairs for those choices.
 */
using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    public class Month
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }

    public class Year
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }

    public class NewsLetter
    {
        /// <summary>
        /// Months and Years start empty in both NewsLetter and Menu, so a record without choice
        /// lists can still be enumerated without a null check.
        /// </summary>
        public NewsLetter()
        {
            Months = new List<Month>();
            Years = new List<Year>();
        }
        public int NewsLetterId { get; set; }
        public string NewsLetterDate { get; set; }
        public string NewsLetterDateToString { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public string Attachment { get; set; }
        public int MonthId { get; set; }
        public int YearId { get; set; }
        public List<Month> Months { get; set; }
        public List<Year> Years { get; set; }
        /// <summary>
        /// NewsLetters, ImageFile and Divisions are typed object, so this class fixes no shape for
        /// their content.
        /// </summary>
        public object NewsLetters { get; set; }
        public object ImageFile { get; set; }
        public bool IsRemoved { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// NewsletterType and NewsletterTypes are separate ints, and neither is derived from the
        /// other here.
        /// </summary>
        public int NewsletterType { get; set; }
        public int NewsletterTypes { get; set; }
        public object Divisions { get; set; }
        public int DivisionId { get; set; }
        public int FacilityId { get; set; }
    }

    /// <summary>
    /// Menu repeats every NewsLetter member, so a change to one type's fields is not carried over
    /// to the other.
    /// </summary>
    public class Menu
    {
        public Menu()
        {
            Months = new List<Month>();
            Years = new List<Year>();
        }
        public int NewsLetterId { get; set; }
        public string NewsLetterDate { get; set; }
        public string NewsLetterDateToString { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public string Attachment { get; set; }
        public int MonthId { get; set; }
        public int YearId { get; set; }
        public List<Month> Months { get; set; }
        public List<Year> Years { get; set; }
        public object NewsLetters { get; set; }
        public object ImageFile { get; set; }
        public bool IsRemoved { get; set; }
        public string Title { get; set; }
        public int NewsletterType { get; set; }
        public int NewsletterTypes { get; set; }
        public object Divisions { get; set; }
        public int DivisionId { get; set; }
        public int FacilityId { get; set; }
    }

    public class NewsletterMenuResponseModel
    {
        public NewsletterMenuResponseModel()
        {
            // Both lists start empty, so a reply missing one of them can still be enumerated
            // without a null check.
            NewsLetters = new List<NewsLetter>();
            Menus = new List<Menu>();
        }
        public string Status { get; set; }
        public List<NewsLetter> NewsLetters { get; set; }
        public List<Menu> Menus { get; set; }
    }

}
