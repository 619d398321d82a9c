insert into STBHHXXZ(座落单位代码, 地类编码, 图斑地类面积)
select 座落单位代码, 地类编码, round(sum(图斑地类面积), 2) from 生态保护红线内土地利用现状 group by 座落单位代码, 地类编码
