/*
 * Holds the courseware filter state: lists of periods, subjects, grades, volumes and textbook
 * editions, each with a selected item that views bind to through property change notifications.
 * The TagsInfo constructor fills the lists from server tag data and the current user's subjects,
 * then sets each selection from the indices stored in that data. Every selection setter writes its
 * index back into tags. The period, subject, grade and volume setters also call UpdateEditions,
 * which fetches editions over HTTP and selects the first one. Subject, grade, volume and edition
 * changes then raise ParameterChanged with a change name so that a courseware search can run.
 */
using fastJSON;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace DalviTra
{
    /// <summary>
    /// 课件的筛选器(筛选条件的初始化)
    /// </summary>
    public class CoursewareFilterPicker : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Instance. Only the parameterless constructor stores itself here, so an
        /// object built from TagsInfo is never returned by Instance.
        /// </summary>
        private static CoursewareFilterPicker _instance;
        private bool _isNeed = true;

        /// <summary>
        /// 用于当筛选项的变更，引发搜索课件的回调
        /// <para>事件有参数，参数值将为当前改变的索引名称，考虑用于统计时可能区分引发课件搜索的筛选项</para>
        /// </summary>
        public event ParameterChangedDelegate ParameterChanged;
        /// <summary>
        /// The argument is one of SubjectsIndexChange, GradeIndexChange, VolumeIndexChange or
        /// EditionIndexChange, the names raised in this class.
        /// </summary>
        public delegate void ParameterChangedDelegate(string eventName);
        public static CoursewareFilterPicker Instance
        {
            // Lazily creates an object with the parameterless constructor. That object has no tags
            // and no filled lists.
            get { return _instance ?? (_instance = new CoursewareFilterPicker()); }
        }

        public CoursewareFilterPicker()
        {
            _instance =this;
        }
        /// <summary>
        /// 所选的标签
        /// </summary>
        public TagsInfo tags { get; private set; }

        /// <summary>
        /// 控制初始化才执行获取从接口数据,可多次获取
        /// </summary>
        public bool IsNeedFirstRequest
        {
            get => _isNeed;
            set => _isNeed = value;
        }

        /// <summary>
        /// 任一筛选列表为空或无数据
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (Periods == null || Subjects == null || Grades == null || Volumes == null || Editions == null)
                {
                    return true;
                }
                if (Periods.Count == 0 || Subjects.Count == 0 || Grades.Count == 0 || Volumes.Count == 0 || Editions.Count == 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 所选的学科、年级和学期
        /// </summary>
        public string ShowText
        {
            // Joins the subject name, a space, and then the grade and volume names with no
            // separator, so names A, B and C give "A BC". An index outside its list adds an empty
            // string through GetName, and tags must already be assigned.
            get { return GetName(Subjects, tags.subjectIndex) + " " + GetName(Grades, tags.gradeIndex) + GetName(Volumes, tags.volumeIndex); }
        }

        /// <summary>
        /// 所选的教材版本
        /// </summary>
        public string ShowEdition
        {
            get { return GetName(Editions, tags.editionIndex); }
        }

        #region 学段
        private SchoolSectionItem periodSelected;

        public SchoolSectionItem PeriodSelected
        {
            get { return periodSelected; }
            set
            {
                // value must not be null, and its grade_list must not be empty, because both are
                // read right below. Selecting Grades[0] runs the GradesSelected setter, which
                // starts its own edition request and raises GradeIndexChange, so one period change
                // issues two edition requests.
                Set(ref periodSelected, value);
                tags.periodIndex = Periods.IndexOf(value);
                Grades = new ObservableCollection<TagItem>(periodSelected.grade_list.ToList());
                if (Grades != null)
                {
                    GradesSelected = Grades[0];
                }
                UpdateEditions(delegate (bool res, string msg)
                {
                    if (res)
                    {
                        Refresh();
                    }
                    else
                    {
                        // On failure the edition list and selection are cleared. The null
                        // EditionSelected skips the index write and raises no ParameterChanged.
                        Editions = null;
                        EditionSelected = null;
                    }
                });
            }
        }

        private ObservableCollection<SchoolSectionItem> periods;

        public ObservableCollection<SchoolSectionItem> Periods
        {
            get { return periods; }
            set
            {
                periods = value;
                RaisePropertyChanged("Periods");
            }
        }
        #endregion
        #region 学科
        private TagItem subjectsSelected;

        public TagItem SubjectsSelected
        {
            get { return subjectsSelected; }
            set
            {
                Set(ref subjectsSelected, value);
                // A null subject is still stored and notified, but it writes no index, makes no
                // request and raises no ParameterChanged.
                if (value != null)
                {
                    tags.subjectIndex = Subjects.IndexOf(value);
                    RaisePropertyChanged("ShowText");
                    UpdateEditions(delegate (bool res, string msg)
                    {
                        if (res)
                        {
                            Refresh();
                        }
                        else
                        {
                            Editions = null;
                            EditionSelected = null;
                        }
                        // Raised only after the edition request answers, whether or not editions
                        // came back or the server could be reached.
                        ParameterChanged?.Invoke("SubjectsIndexChange");
                    });
                }
            }
        }

        private ObservableCollection<TagItem> subjects;

        public ObservableCollection<TagItem> Subjects
        {
            get { return subjects; }
            set
            {
                Set(ref subjects, value);
            }
        }
        #endregion
        #region 年级和学期
        private TagItem gradesSelected;

        public TagItem GradesSelected
        {
            get { return gradesSelected; }
            set
            {
                Set(ref gradesSelected, value);
                if (value != null)
                {
                    tags.gradeIndex = Grades.IndexOf(value);

                    //刷新版本信息
                    UpdateEditions(delegate (bool res, string msg)
                    {
                        if (res)
                        {
                            Refresh();
                        }
                        else
                        {
                            Editions = null;
                            EditionSelected = null;
                        }
                        ParameterChanged?.Invoke("GradeIndexChange");
                    });
                }
            }
        }

        private ObservableCollection<TagItem> grades;

        public ObservableCollection<TagItem> Grades
        {
            get { return grades; }
            set
            {
                grades = value;
                RaisePropertyChanged("Grades");
            }
        }

        private TagItem volumesSelected;

        public TagItem VolumesSelected
        {
            get { return volumesSelected; }
            set
            {
                Set(ref volumesSelected, value);
                if (value != null)
                {
                    tags.volumeIndex = Volumes.IndexOf(value);
                    RaisePropertyChanged("ShowText");
                    UpdateEditions(delegate (bool res, string msg)
                    {
                        if (res)
                        {
                            Refresh();
                        }
                        else
                        {
                            Editions = null;
                            EditionSelected = null;
                        }
                        ParameterChanged?.Invoke("VolumeIndexChange");
                    });
                }
            }
        }

        private ObservableCollection<TagItem> volumes;

        public ObservableCollection<TagItem> Volumes
        {
            get { return volumes; }
            set
            {
                volumes = value;
                RaisePropertyChanged("Volumes");
            }
        }

        private TeachingMaterial editionSelected;

        public TeachingMaterial EditionSelected
        {
            get { return editionSelected; }
            set
            {
                Set(ref editionSelected, value);
                if (value != null)
                {
                    // IndexOf returns -1 when value is not in Editions, and GetName then yields an
                    // empty edition name. Editions must be non-null here.
                    tags.editionIndex = Editions.IndexOf(value);
                    RaisePropertyChanged("ShowText");
                    ParameterChanged?.Invoke("EditionIndexChange");
                }
            }
        }

        private List<TeachingMaterial> editions;

        public List<TeachingMaterial> Editions
        {
            get { return editions; }
            set
            {
                // This is a List, not an ObservableCollection, so bound views only see a new list
                // when it is replaced through this setter.
                this.Set(ref editions, value);
            }
        }
        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="data"></param>
        public CoursewareFilterPicker(TagsInfo data)
        {
            //学段
            Periods = new ObservableCollection<SchoolSectionItem>(data.school_section_list.ToList());
            //学科
            var havesubjects = UserInfo.User.vice_subject_list?.ToList();
            // The user's main subject is inserted at index 0 of a copy of vice_subject_list. The
            // filter keeps the order of data.subject_list, not the user's order.
            if (havesubjects != null)
            {
                havesubjects.Insert(0, UserInfo.User.subject_id);
                // For example, with vice_subject_list [7, 9] and main subject 3 the set is [3, 7,
                // 9]; with subject_list ids [1, 3, 9], Subjects becomes [3, 9].
                List<TagItem> subsRes = data.subject_list.Where(sub => havesubjects.Contains(sub.id)).ToList();
                Subjects = new ObservableCollection<TagItem>(subsRes);
            }
            else
            {
                List<TagItem> subsRes = new List<TagItem>();
                // Without vice subjects, only the entry matching the main subject is kept.
                // FirstOrDefault yields null when none matches, and that null is what gets added.
                subsRes.Add(data.subject_list.FirstOrDefault((r) => r.id == UserInfo.User.subject_id));
                Subjects = new ObservableCollection<TagItem>(subsRes);
            }

            //年级
            SchoolSectionItem section = data.school_section_list[IsLegal(data.school_section_list, data.periodIndex) ? data.periodIndex : 0];
            // IsLegal picks the stored period's grades and falls back to period 0 when the index
            // is out of range. For example, periodIndex 4 with 3 periods reads period 0. The
            // PeriodSelected assignment below replaces this list again.
            Grades = new ObservableCollection<TagItem>(section.grade_list.ToList());
            //学期
            Volumes = new ObservableCollection<TagItem>(data.volume_list.ToList());
            // PeriodSelected selects Grades[0], which writes tags.gradeIndex, so the given index is read first.
            int gradeIndex = data.gradeIndex;
            //赋值
            tags = data; //后台获取到的原始数据(TagsInfo_withData)...数据统一源于此...
            //当前选择(根据后台返回的索引选择)
            PeriodSelected =
                data.periodIndex > Periods.Count - 1 ? Periods[0] : data.periodIndex >= 0 ? Periods[data.periodIndex] : Periods[0];
            // Each selection clamps its stored index: a value above the last slot, or a negative
            // value, falls back to item 0. For example, subjectIndex 5 or -1 with 2 subjects
            // selects Subjects[0], while 1 selects Subjects[1].
            SubjectsSelected =
                data.subjectIndex > Subjects.Count - 1 ? Subjects[0] : data.subjectIndex >= 0 ? Subjects[data.subjectIndex] : Subjects[0];
            GradesSelected =
                gradeIndex > Grades.Count - 1 ? Grades[0] : gradeIndex >= 0 ? Grades[gradeIndex] : Grades[0];
            // UpdateEditions reads the ids of all four selections, so a request can only go out
            // once VolumesSelected is set here. The attempts started by the earlier setters end in
            // its catch block.
            VolumesSelected =
                data.volumeIndex > Volumes.Count - 1 ? Volumes[0] : data.volumeIndex >= 0 ? Volumes[data.volumeIndex] : Volumes[0];
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// 属性变更
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 虚方法通知变更
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 设置与通知变更
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="field">引用字段</param>
        /// <param name="newValue">新值</param>
        /// <param name="propertyName">属性名</param>
        protected void Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            // Assigns and notifies on every call, even when the value is unchanged. propertyName
            // defaults to the name of the calling property.
            field = newValue;
            RaisePropertyChanged(propertyName);
        }
        #endregion
        #region TeachingMaterial 获取相关
        /// <summary>
        /// 从网络获取第一个教材版本
        /// </summary>
        private static void GetTeachingMaterialList(int subject_id, int period_id, int grade_id, int volume_id, Action<TeachingMaterial[]> success, Action<string> fail = null)
        {
            string geturl = HttpParam.GetCoursewareLibEditionsList(subject_id, period_id, grade_id, volume_id);
            HttpHelper.Get(geturl, false, false, (data, response) =>
            {
                // A transport failure (code not 0) is reported through fail.
                if (response.code == 0)
                {
                    ResponseModel resp = JSON.ToObject<ResponseModel>(data);
                    // A server-side error code still goes to success, passing null, which
                    // UpdateEditions treats like an empty edition list.
                    if (resp.code != 0)
                    {
                        success?.Invoke(null);
                    }
                    else
                    {
                        TeachingMaterial[] materials = resp.GetData<TeachingMaterial[]>();

                        // With a positive subject id, a null or empty list is replaced by one
                        // placeholder edition with id 0, so callers get one selectable edition.
                        // For subject ids of 0 or less, the list passes through as returned.
                        if (subject_id > 0)
                        {
                            //当教材为空,则造一个通用版本
                            if (materials == null || materials.Length == 0)
                            {
                                materials = new TeachingMaterial[]
                                {
                                        new TeachingMaterial(){id = 0,name = "通用版本",book_type = 3}
                                };
                            }
                        }

                        success?.Invoke(materials);
                    }
                }
                else
                {
                    fail?.Invoke(response.msg);
                }
            });
        }

        #endregion
        /// <summary>
        /// 切换学科触发获取教材的过程(updateTeachingMaterialList)
        /// </summary>
        /// <param name="complete"></param>
        /// <returns></returns>
        private void UpdateEditions(Action<bool, string> complete = null)
        {
            try
            {
                // Without a selected subject no request is made and complete is never called, so
                // the calling setter raises no ParameterChanged.
                if (SubjectsSelected == null)
                {
                    return;
                }
                // Reads the ids of all four selections. A null PeriodSelected, GradesSelected or
                // VolumesSelected throws here, and the catch below drops it without calling
                // complete.
                GetTeachingMaterialList(SubjectsSelected.id, PeriodSelected.id, GradesSelected.id, VolumesSelected.id, (data) =>
                {
                    if (tags == null)
                    {
                        throw new Exception("CoursewareFilterPicker->刷新教材版本错误:tags为null无法赋值");
                    }
                    // edition_list is overwritten before the empty check, so it can end up null or
                    // empty.
                    tags.edition_list = data; //后台获取到的原始数据(TagsInfo_withData)...数据统一源于此...
                    if (data == null || data.Length == 0)
                    {
                        // complete runs before the tip and the reset below, so the caller's
                        // failure branch, and its ParameterChanged, come first.
                        complete?.Invoke(false, "未返回任何版本信息");
                        TipManager.Tips("此分类无教材版本,请尝试其他分类");
                        EditionSelected = null;
                        return;
                    }

                    Editions = tags.edition_list.ToList();
                    if (Editions != null && Editions.Count > 0)
                    {
                        // The EditionSelected setter raises EditionIndexChange here. That happens
                        // before complete lets the caller raise its own change name, so one
                        // subject, grade or volume change notifies listeners twice.
                        EditionSelected = Editions[0];
                    }
                    else
                    {
                        EditionSelected = null;
                    }

                    RaisePropertyChanged("ShowEdition");
                    RaisePropertyChanged("ShowText");
                    complete?.Invoke(true, "返回教材版本成功");
                }, (err) =>
                {
                    complete?.Invoke(false, err);
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 刷新筛选页面的
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged("ShowEdition");
            RaisePropertyChanged("ShowText");
        }

        /// <summary>
        /// 判断列表是否合法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static bool IsLegal<T>(IList<T> list, int index)
        {
            // A null or empty list, a negative index, or an index at or past Count gives false.
            // For example, index 3 in a 3-item list is false.
            return list != null && list.Count > 0 && 0 <= index && index < list.Count;
        }

        /// <summary>
        /// 返回列表中的名称
        /// </summary>
        /// <typeparam name="T">能转成标准的TagItem</typeparam>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetName<T>(IList<T> list, int index) where T : TagItem
        {
            if (!IsLegal(list, index))
            {
                return "";
            }
            return list[index].name;
        }
    }
}
