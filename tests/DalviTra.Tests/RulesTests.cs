/*
 * Tests two rules that need no server: how SubmitQualityCourseWareInfoModel shortens the file name
 * it displays, and how CoursewareFilterPicker checks indexes, looks up names and decides when it
 * is empty. Both tests build their own objects, so no shared singleton is involved.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xunit;

namespace DalviTra.Tests
{
    /// <summary>
    /// The rules that need no server: the submit form's display name and the filter picker's bounds.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void SubmitModelCutsTheDisplayedFileNameAndKeepsItForNull()
        {
            var model = new SubmitQualityCourseWareInfoModel();
            var raised = new List<string>();
            model.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // Twenty characters from the name are kept and the extension is dropped: the display
            // shows those twenty followed by "...".
            model.Courseware_file_name = "一二三四五六七八九十一二三四五六七八九十超出的部分.pptx";
            Assert.Equal("一二三四五六七八九十一二三四五六七八九十...", model.Courseware_file_name_str);
            Assert.Contains("Courseware_file_name_str", raised);

            model.Courseware_file_name = "short.pptx";
            Assert.Equal("short.pptx", model.Courseware_file_name_str);

            // Setting null clears the name but leaves the display at "short.pptx".
            model.Courseware_file_name = null;
            Assert.Null(model.Courseware_file_name);
            Assert.Equal("short.pptx", model.Courseware_file_name_str);
        }

        [Fact]
        public void FilterPickerBoundsAndEmptiness()
        {
            var three = new List<TagItem> { new TagItem { name = "a" }, new TagItem { name = "b" }, new TagItem { name = "c" } };
            // Valid indexes run from 0 to Count - 1; an empty or null list has none.
            Assert.True(CoursewareFilterPicker.IsLegal(three, 0));
            Assert.True(CoursewareFilterPicker.IsLegal(three, 2));
            Assert.False(CoursewareFilterPicker.IsLegal(three, 3));
            Assert.False(CoursewareFilterPicker.IsLegal(three, -1));
            Assert.False(CoursewareFilterPicker.IsLegal(new List<TagItem>(), 0));
            Assert.False(CoursewareFilterPicker.IsLegal<TagItem>(null, 0));

            var picker = new CoursewareFilterPicker();
            Assert.Equal("c", picker.GetName(three, 2));
            // GetName returns an empty string, not null or an exception, for an index out of range
            // or a null list.
            Assert.Equal("", picker.GetName(three, 3));
            Assert.Equal("", picker.GetName<TagItem>(null, 0));

            // A new picker is empty, and filling every list but Editions with an empty editions
            // list keeps it empty.
            Assert.True(picker.IsEmpty);
            picker.Periods = new ObservableCollection<SchoolSectionItem> { new SchoolSectionItem() };
            picker.Subjects = new ObservableCollection<TagItem>(three);
            picker.Grades = new ObservableCollection<TagItem>(three);
            picker.Volumes = new ObservableCollection<TagItem>(three);
            picker.Editions = new List<TeachingMaterial>();
            Assert.True(picker.IsEmpty);
            // A single edition is enough to make the picker count as not empty.
            picker.Editions = new List<TeachingMaterial> { new TeachingMaterial() };
            Assert.False(picker.IsEmpty);
        }
    }
}
