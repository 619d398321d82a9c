/*
 * 变更部分的本机函数库（BaseAlterFun、BaseSpaAnlyDll、BaseToolDll）的公用部分：各库的导出函数经 Mono 的嵌入接口
 * 交给 Bridador.SurveyAlter 程序集中 Bridador.SurveyAlter.NativeFun 命名空间里与库同名的类的同名静态方法去做。
 * 类与几何以句柄传入，数组以指向首元素的指针传入，字符串为 UTF-8。
 */
#include <stdint.h>
#include <stdio.h>

extern void* mono_domain_get(void);
extern void* mono_get_root_domain(void);
extern void* mono_thread_attach(void* domain);
extern void* mono_image_loaded(const char* name);
extern void* mono_class_from_name(void* image, const char* name_space, const char* name);
extern void* mono_class_get_method_from_name(void* klass, const char* name, int param_count);
extern void* mono_runtime_invoke(void* method, void* obj, void** params, void** exc);
extern void* mono_object_unbox(void* obj);
extern void* mono_string_new(void* domain, const char* text);
extern void mono_print_unhandled_exception(void* exc);

/* 调用线程所在的应用程序域（测试宿主等可能不在根域中运行） */
static void* bridge_domain(void)
{
    void* domain = mono_domain_get();
    if (domain == 0)
    {
        domain = mono_get_root_domain();
        mono_thread_attach(domain);
    }
    return domain;
}

/* 字符串参数 */
static void* bridge_str(const char* text)
{
    return text == 0 ? 0 : mono_string_new(bridge_domain(), text);
}

/* 调类 cls 的静态方法 method（n 个参数），返回装箱的结果；方法不存在或抛出异常时打印原因并返回 0 */
static void* bridge_invoke(const char* cls, const char* method, void** args, int n)
{
    void* image;
    void* klass;
    void* m;
    void* exc = 0;
    void* ret;
    bridge_domain();
    image = mono_image_loaded("Bridador.SurveyAlter");
    klass = image == 0 ? 0 : mono_class_from_name(image, "Bridador.SurveyAlter.NativeFun", cls);
    m = klass == 0 ? 0 : mono_class_get_method_from_name(klass, method, n);
    if (m == 0)
    {
        fprintf(stderr, "%s: 没有 %s\n", cls, method);
        return 0;
    }
    ret = mono_runtime_invoke(m, 0, args, &exc);
    if (exc != 0)
    {
        mono_print_unhandled_exception(exc);
        return 0;
    }
    return ret;
}

static int bridge_bool(void* ret)
{
    return ret == 0 ? 0 : *(uint8_t*)mono_object_unbox(ret);
}

static int64_t bridge_int64(void* ret)
{
    return ret == 0 ? -1 : *(int64_t*)mono_object_unbox(ret);
}

static int16_t bridge_int16(void* ret)
{
    return ret == 0 ? -1 : *(int16_t*)mono_object_unbox(ret);
}
