namespace DalviTra
{
    /// <summary>
    /// 标签(id和名称); the lists bind to these, so they are properties.
    /// </summary>
    public class TagItem
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// 学段及其年级
    /// </summary>
    public class SchoolSectionItem : TagItem
    {
        public TagItem[] grade_list { get; set; }
    }

    /// <summary>
    /// 教材版本
    /// </summary>
    public class TeachingMaterial : TagItem
    {
        public int book_type { get; set; }
    }

    /// <summary>
    /// 筛选标签及各项所选的索引
    /// </summary>
    public class TagsInfo
    {
        public SchoolSectionItem[] school_section_list;
        public TagItem[] subject_list;
        public TagItem[] volume_list;
        public TeachingMaterial[] edition_list;
        public int periodIndex;
        public int subjectIndex;
        public int gradeIndex;
        public int volumeIndex;
        public int editionIndex;
    }
}
