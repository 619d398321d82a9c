-- 代码字典模板库（TemplateSys.mdb 由此建成）：图层间属性赋值按一级地类核对时读代码类型 code二调 的行，
-- 代码名称为赋值图层 code 字段的值（二调一级地类名称），代码为其一级地类编码
CREATE TABLE BRIDADOR_DATADICTIONARY ([代码类型] TEXT, [代码] TEXT, [代码名称] TEXT);
INSERT INTO BRIDADOR_DATADICTIONARY VALUES
    ('code二调', '01', '耕地'), ('code二调', '02', '园地'), ('code二调', '03', '林地'), ('code二调', '04', '草地'),
    ('code二调', '10', '交通运输用地'), ('code二调', '11', '水域及水利设施用地'), ('code二调', '12', '其他土地'),
    ('code二调', '20', '城镇村及工矿用地');
